/*
 * Bundles what is needed to open a map layer: its storage kind, file name and projection
 * parameters, plus a Storage object that the constructor sets to null.
 */
#region Using directives

using System;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using SolleVik.Core;
using SolleVik.Projections;

#endregion

namespace MarketingBO.MapXpo
{
    public struct LayerInfo
    {
        public LayerStorageMedia StorageKind;
        public string FileName;
        public StringList ProjParams;
        public object Storage;

        public LayerInfo(LayerStorageMedia type, string fileName, StringList projParams)
        {
            StorageKind = type;
            FileName = fileName;
            ProjParams = projParams;
            Storage = null;
        }
    }
}
