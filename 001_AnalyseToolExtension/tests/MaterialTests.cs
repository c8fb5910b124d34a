/*
 * Checks that a material's part name is read by its definition id, and that an id with no row
 * gives an empty string.
 */
using AnalyseToolExtension.Query;
using System.Threading.Tasks;

namespace AnalyseToolExtension.Tests
{
    public class MaterialTests
    {
        [Fact]
        public async Task GetMaterialName_GivesThePartNameOfAMaterial_AndEmptyForAnUnknownOne()
        {
            var material = MesDatabase.NewId("MAT");
            MesDatabase.Execute("INSERT INTO mama.t_mat_def (mat_def_id, part_number, part_name) VALUES ($1, $1, 'LIPS board')", material);

            Assert.Equal("LIPS board", await MesQuery.GetMaterialName(material));
            Assert.Equal(string.Empty, await MesQuery.GetMaterialName(MesDatabase.NewId("MAT")));
        }
    }
}
