using DevExpress.Xpo;

namespace MarketingBO.MapXpo
{
    /// <summary>
    /// Attached-table row of the customers map layer: links one shape record to a customer.
    /// CustomerOid and ObjectXPO_Key give that customer's Oid, VentasLayerXpoId the shape record.
    /// </summary>
    public class CustomersLayer : XPObject, ILayerAttachedTable
    {
        public CustomersLayer() { }
        public CustomersLayer(Session session) : base(session) { }

        private int _ShapeRecordNo;
        public int ShapeRecordNo { get { return _ShapeRecordNo; } set { SetPropertyValue("ShapeRecordNo", ref _ShapeRecordNo, value); } }

        private bool _IsShapeDeleted;
        public bool IsShapeDeleted { get { return _IsShapeDeleted; } set { SetPropertyValue("IsShapeDeleted", ref _IsShapeDeleted, value); } }

        private Customer _Customer;
        public Customer Customer { get { return _Customer; } set { SetPropertyValue("Customer", ref _Customer, value); } }

        public int CustomerOid { get { return Customer != null ? Customer.Oid : 0; } }
        public int ObjectXPO_Key { get { return CustomerOid; } }
        public int VentasLayerXpoId { get { return ShapeRecordNo; } }
    }

    /// <summary>Attached-table row of the sectors map layer.</summary>
    public class SectorsLayer : XPObject, ILayerAttachedTable
    {
        public SectorsLayer() { }
        public SectorsLayer(Session session) : base(session) { }

        private int _ShapeRecordNo;
        public int ShapeRecordNo { get { return _ShapeRecordNo; } set { SetPropertyValue("ShapeRecordNo", ref _ShapeRecordNo, value); } }

        private bool _IsShapeDeleted;
        public bool IsShapeDeleted { get { return _IsShapeDeleted; } set { SetPropertyValue("IsShapeDeleted", ref _IsShapeDeleted, value); } }
    }
}
