/*
 * Pairs a layer's record storage type with an R-tree page storage type; the one-argument
 * constructor leaves the page type null.
 */
using System;
using SolleVik.Core;

namespace MarketingBO.MapXpo {
    public class LayerStorageType {
        public Type DbStorageType;
        public Type RTreeDbPageType;

        public LayerStorageType(Type _DbStorageType, Type _RTreeDbPageType) {
            DbStorageType = _DbStorageType;
            RTreeDbPageType = _RTreeDbPageType;
        }

        public LayerStorageType(Type _DbStorageType)
            : this(_DbStorageType, null) {
        }
    }
}
