/*
 * Lets an object expose its DevExpress XPO Session through one read-only property.
 */
using DevExpress.Xpo;

namespace MarketingBO {
    public interface IXpoSession {
        Session XpoSession {
            get;
        }
    }

}
