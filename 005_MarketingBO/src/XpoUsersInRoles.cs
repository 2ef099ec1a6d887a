using DevExpress.Xpo;

namespace MarketingBO
{
    /// <summary>One role held by one user; XpoUser.Roles lists them through the "User-Roles" association.</summary>
    public class XpoUsersInRoles : XPObject
    {
        public XpoUsersInRoles() { }
        public XpoUsersInRoles(Session session) : base(session) { }

        private XpoUser _User;
        [Association("User-Roles")]
        public XpoUser User { get { return _User; } set { SetPropertyValue("User", ref _User, value); } }

        private XpoRoles _Role;
        public XpoRoles Role { get { return _Role; } set { SetPropertyValue("Role", ref _Role, value); } }
    }
}
