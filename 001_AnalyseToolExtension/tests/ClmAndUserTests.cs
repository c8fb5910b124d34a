/*
 * Checks the CLM entry search with its key and division filters, the text values of one entry, and
 * the MES user lookup, each on rows the test writes itself.
 */
using AnalyseToolExtension.Query;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class ClmAndUserTests
    {
        [Fact]
        public async Task GetClmEntry_FiltersByKeyNameExactOrLike_ByDivision_ByBoth_OrByNone()
        {
            var key = MesDatabase.NewId("KEY");
            var division = MesDatabase.NewId("DIV");
            // Four entries: A has the key and the division, B a longer key, C the key with another
            // division, and D the key followed by an apostrophe and s.
            MesDatabase.Execute("INSERT INTO clm.t_entry (entry_id, entry_name, key_name, division, created) VALUES " +
                                "($1 || '-1', 'A', $1, $2, $3), ($1 || '-2', 'B', $1 || '-X', $2, NULL), ($1 || '-3', 'C', $1, 'OTHER', NULL), ($1 || '-4', 'D', $1 || '''s', $2, NULL)",
                                key, division, new DateTime(2026, 12, 1));

            // Keeps only this test's entries, by their id prefix, and sorts their names so the
            // order of the results doesn't matter.
            async Task<string[]> Names(string keyName, bool keyLike, string div, bool divLike) =>
                (await MesQuery.GetClmEntry(keyName, keyLike, div, divLike)).Where(entry => entry.EntryId.StartsWith(key)).Select(entry => entry.EntryName).Order().ToArray();

            Assert.Equal(new[] { "A", "C" }, await Names(key, false, null, false));
            // A like search on the key also finds B and D, whose keys begin with it.
            Assert.Equal(new[] { "A", "B", "C", "D" }, await Names(key, true, null, false));
            Assert.Equal(new[] { "A", "B", "D" }, await Names(null, false, division, false));
            // The division without its last two characters, searched as like, finds the same three
            // entries as the exact division.
            Assert.Equal(new[] { "A", "B", "D" }, await Names(null, false, division[..^2], true));
            Assert.Equal(new[] { "A" }, await Names(key, false, division, false));
            Assert.Equal(new[] { "A", "B", "C", "D" }, await Names(null, false, null, false));
            // An apostrophe in the searched key is matched as plain text, which gives D only.
            Assert.Equal(new[] { "D" }, await Names(key + "'s", false, null, false));
            Assert.Equal(new DateTime(2026, 12, 1), (await MesQuery.GetClmEntry(key, false, division)).Single().Created);
        }

        [Fact]
        public async Task GetClmTextValue_GivesTheEntrysValues()
        {
            var entryId = MesDatabase.NewId("ENTRY");
            MesDatabase.Execute("INSERT INTO clm.t_text_value (entry_id, text_value) VALUES ($1, 'first'), ($1, 'second'), ('OTHER', 'other')", entryId);

            Assert.Equal(new[] { "first", "second" }, (await MesQuery.GetClmTextValue(entryId)).OrderBy(value => value));
        }

        [Fact]
        public async Task GetMesUserData_GivesTheUser_OrAnEmptyUserForAnUnknownLogin()
        {
            var login = MesDatabase.NewId("user");
            MesDatabase.Execute("INSERT INTO ua.t_user (login_name, password, first_name, last_name) VALUES ($1, 'secret', 'Anna', 'Nagy')", login);

            var user = await MesQuery.GetMesUserData(login, default);
            // An unknown login gives a user object, not null, whose LoginName is null.
            var unknown = await MesQuery.GetMesUserData(MesDatabase.NewId("user"), default);

            Assert.Equal((login, "secret", "Anna", "Nagy"), (user.LoginName, user.Password, user.FirstName, user.LastName));
            Assert.Null(unknown.LoginName);
        }
    }
}
