/*
 * Gives a row a shape record number and a shape-deleted flag.
 */
namespace MarketingBO.MapXpo {
    public interface ILayerAttachedTable {
        int ShapeRecordNo { get;set;}
        bool IsShapeDeleted { get;set;}
    }

}
