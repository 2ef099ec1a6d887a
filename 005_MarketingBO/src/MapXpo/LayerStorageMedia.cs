/*
 * Lists how a layer's data is stored; MapStorage writes the value as int.
 */
using System;

namespace MarketingBO.MapXpo {
    public enum LayerStorageMedia {
        FullDb, ESRI, Memory, BinaryAndAttached
    }

}
