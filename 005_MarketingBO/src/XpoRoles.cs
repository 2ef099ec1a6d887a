/*
 * Maps a role record to storage through XPO with a generated Guid key, an indexed role name and a
 * description, each text capped at 100 characters.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;

namespace MarketingBO
{
    public class XpoRoles : XPCustomObject
    {
        private Guid _roleId;
        /// <summary>
        /// Key(true) marks RoleId as the primary key with automatic generation, so XPO assigns a
        /// new Guid rather than relying on callers to set it.
        /// </summary>
        [Key(true)]
        public Guid RoleId
        {
            get
            {
                return _roleId;
            }
            set
            {
                SetPropertyValue("RoleId", ref _roleId, value);
            }
        }
        private string _roleName;
        /// <summary>
        /// The index is not unique, so two roles may share a name.
        /// </summary>
        [Indexed]
        [Size(100)]
        public string RoleName
        {
            get
            {
                return _roleName;
            }
            set
            {
                SetPropertyValue("RoleName", ref _roleName, value);
            }
        }
        private string _description;
        [Size(100)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetPropertyValue("Description", ref _description, value);
            }
        }

        public XpoRoles() { }
        public XpoRoles(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
