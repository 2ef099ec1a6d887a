#region Using directives

using System;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using SolleVik.Core;
using SolleVik.Projections;

#endregion

namespace MarketingBO.MapXpo
{
    /// <summary>
    /// Pairs the type used for database storage with the type used for R-tree pages of one layer.
    /// </summary>
    public class LayerStorageType
    {
        private Type _DbStorageType;
        private Type _RTreePageStorageType;

        public LayerStorageType(Type dbStorageType, Type RTreePageType)
        {
            _DbStorageType = dbStorageType;
            _RTreePageStorageType = RTreePageType;
        }

        public Type DbStorageType
        {
            get { return _DbStorageType; }
            set { _DbStorageType = value; }
        }

        public Type RTreePageStorageType
        {
            get { return _RTreePageStorageType; }
            set { _RTreePageStorageType = value; }
        }
    }

    /// <summary>
    /// This is a struct, so assigning Storage on a copy leaves the original unchanged. Write it
    /// back after setting it.
    /// </summary>
    public struct LayerInfo
    {
        public LayerStorageMedia StorageKind;
        public string FileName;
        public StringList ProjParams;
        public object Storage;

        /// <summary>
        /// Storage always starts null here and has to be assigned separately once the layer's
        /// storage is opened.
        /// </summary>
        public LayerInfo(LayerStorageMedia type, string fileName, StringList projParams)
        {
            StorageKind = type;
            FileName = fileName;
            ProjParams = projParams;
            Storage = null;
        }
    }
}
