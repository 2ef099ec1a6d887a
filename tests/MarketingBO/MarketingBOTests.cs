/*
 * Checks the XPO business objects against a throwaway SQLite file: users and roles, campaigns with
 * interests and images, customer filtering by group and interest, the unique group name, and map
 * preference defaults. Each test works in stages, and each stage has its own UnitOfWork from Uow.
 * Every stage commits before the next one, so every read goes back to the database. A deleted user
 * disappears from queries but stays in the table until PurgeDeletedObjects removes it.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MarketingBO;
using Xunit;

namespace Marketing.Tests.MarketingBO
{
    /// <summary>The business objects kept through XPO in a temporary SQLite file.</summary>
    public class MarketingBOTests : IDisposable
    {
        /// <summary>
        /// A unique file name for each test instance; Dispose deletes the file after disposing the
        /// data layer that has it open.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), "bo" + Guid.NewGuid().ToString("N") + ".sqlite");
        readonly IDataLayer layer;

        public MarketingBOTests()
        {
            layer = XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(file), AutoCreateOption.DatabaseAndSchema);
        }

        public void Dispose() { layer.Dispose(); File.Delete(file); }

        UnitOfWork Uow() { return new UnitOfWork(layer); }

        [Fact]
        public void UsersAndRoles_CreateChangeQueryDelete()
        {
            using (var uow = Uow())
            {
                var role = new XpoRoles(uow) { RoleName = "Admin" };
                var user = new XpoUser(uow) { UserName = "ana", Email = "a@x" };
                // Users and roles are joined through XpoUsersInRoles link objects added to the
                // user's Roles collection.
                user.Roles.Add(new XpoUsersInRoles(uow) { Role = role });
                uow.CommitChanges();
                // UserID is expected to be a non-empty Guid once the commit has stored the user.
                Assert.NotEqual(Guid.Empty, user.UserID);
            }
            using (var uow = Uow())
            {
                var user = uow.FindObject<XpoUser>(CriteriaOperator.Parse("UserName = ?", "ana"));
                Assert.Equal("Admin", user.Roles.Single().Role.RoleName);
                user.Email = "b@x";
                uow.CommitChanges();
            }
            using (var uow = Uow())
            {
                var user = uow.FindObject<XpoUser>(new BinaryOperator("Email", "b@x"));
                Assert.NotNull(user);
                user.Delete();
                uow.CommitChanges();
                // A null criterion matches any user, so a null result shows the deleted user is
                // hidden from queries.
                Assert.Null(uow.FindObject<XpoUser>(null));
                // The deleted row is still in the table until it is purged; the test expects
                // exactly one purged object.
                Assert.Equal(1, uow.PurgeDeletedObjects().Purged);
            }
        }

        [Fact]
        public void CampaignsWithInterestsAndImages_CreateChangeQueryDelete()
        {
            int oid;
            using (var uow = Uow())
            {
                var group = new GroupCampaign(uow) { Name = "Spring", Description = "d" };
                var shoes = new UserInterest(uow) { Name = "shoes" };
                var camp = new Campaign(uow) { Name = "sale", GroupCamp = group, CampaignLimit = CampaignLimit.Week };
                camp.Interests.Add(new CampaignInterestDet(uow) { Interest = shoes });
                // The second interest is created inline and is committed together with the
                // campaign through its link object.
                camp.Interests.Add(new CampaignInterestDet(uow) { Interest = new UserInterest(uow) { Name = "hats" } });
                // A 4 by 3 bitmap is stored here, and its width is checked after reloading.
                camp.Images.Add(new CampaignImage(uow) { Title = "front", Image = new System.Drawing.Bitmap(4, 3) });
                uow.CommitChanges();
                oid = camp.Oid;
            }
            using (var uow = Uow())
            {
                // Count() is evaluated over all campaigns, and only the one created above exists.
                Assert.Equal(1, Convert.ToInt32(uow.Evaluate<Campaign>(CriteriaOperator.Parse("Count()"), null)));
                var camp = uow.FindObject<Campaign>(CriteriaOperator.Parse("GroupCamp.Name = ? And Not IsNull( Oid )", "Spring"));
                Assert.Equal(oid, camp.Oid);
                Assert.Equal(CampaignLimit.Week, camp.CampaignLimit);
                Assert.Equal(4, camp.Images[0].Image.Width);
                // Removing the link object from the collection drops that interest from the
                // campaign once the change is committed.
                camp.Interests.Remove(camp.Interests.First(d => d.Interest.Name == "hats"));
                uow.CommitChanges();
            }
            using (var uow = Uow())
            {
                var camp = uow.GetObjectByKey<Campaign>(oid);
                Assert.Equal("shoes", camp.Interests.Single().Interest.Name);
                camp.Delete();
                uow.CommitChanges();
                // Queried by Oid after the deletion is committed; the deleted campaign is expected
                // not to come back.
                Assert.Empty(new XPCollection<Campaign>(uow, new InOperator("Oid", new[] { oid })).Cast<Campaign>());
            }
        }

        [Fact]
        public void CustomersByGroupAndInterest_AsTheSendWizardsFilter()
        {
            int shoes;
            using (var uow = Uow())
            {
                var vip = new Group(uow) { Name = "VIP", Description = "v" };
                var interest = new UserInterest(uow) { Name = "shoes" };
                var ana = new Customer(uow) { Name = "Ana", LastName = "Diaz", Group = vip, CellPhone = "55" };
                ana.Interests.Add(new UserInterestDet(uow) { Interest = interest });
                new Customer(uow) { Name = "Bo", Group = vip };
                new Customer(uow) { Name = "Cy" };
                uow.CommitChanges();
                shoes = interest.Oid;
            }
            using (var uow = Uow())
            {
                var vip = uow.FindObject<Group>(CriteriaOperator.Parse("Name = ?", "VIP"));
                // Built the same way as the send wizard's filter: group equality AND a collection
                // condition that holds when any of the customer's interest links points at one of
                // the listed interest ids.
                var filter = CriteriaOperator.And(new BinaryOperator("Group.Oid", vip.Oid, BinaryOperatorType.Equal),
                    CriteriaOperator.Parse(string.Format("Interests[Interest.Oid In ({0})]", shoes)));
                var found = new XPCollection<Customer>(uow) { Filter = filter };
                // Worked case: Ana is in VIP with shoes, Bo is in VIP without interests, and Cy
                // has no group, so only Ana matches. FullName is expected as "Ana Diaz" and Cell
                // as the CellPhone value.
                Assert.Equal("Ana Diaz", found.Single().FullName);
                Assert.Equal("55", found.Single().Cell);
                // The group condition alone matches two customers, Ana and Bo.
                Assert.Equal(2, new XPCollection<Customer>(uow, new BinaryOperator("Group.Oid", vip.Oid)).Count);
                Assert.Equal("Ana", uow.FindObject<Customer>(CriteriaOperator.Parse(string.Format("Groups.Group.Oid In ({0}) ", shoes))).Name);
                found.Single().Delete();
                uow.CommitChanges();
                // After Ana is deleted, the remaining names, sorted, are Bo and Cy.
                Assert.Equal(new[] { "Bo", "Cy" }, new XPCollection<Customer>(uow).Select(c => c.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void GroupNameIsUnique_SecondSaveRefusedAndRolledBack()
        {
            using (var uow = Uow())
            {
                new Group(uow) { Name = "A", Description = "1" };
                uow.CommitChanges();
                new Group(uow) { Name = "A", Description = "2" };
                // The second group with the same name is refused at commit.
                Assert.ThrowsAny<Exception>(() => uow.CommitChanges());
                // The rollback discards the refused pending object, and the next unit of work sees
                // only the first group.
                uow.RollbackTransaction();
            }
            using (var uow = Uow())
                Assert.Equal("1", new XPCollection<Group>(uow).Single().Description);
        }

        [Fact]
        public void MapPrefs_DefaultsOnlyForNewObjects()
        {
            using (var uow = Uow())
            {
                var prefs = new MapPrefs(uow);
                // A newly constructed MapPrefs starts at zoom 14. The reload shows that a stored
                // value is kept in place of that default.
                Assert.Equal(14, prefs.InitialZoom);
                prefs.InitialZoom = 5;
                uow.CommitChanges();
            }
            using (var uow = Uow())
                Assert.Equal(5, uow.FindObject<MapPrefs>(null).InitialZoom);
        }
    }
}
