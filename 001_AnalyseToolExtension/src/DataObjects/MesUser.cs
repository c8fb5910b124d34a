/*
 * Holds one MES login with its password and the person's first and last name.
 */
namespace AnalyseToolExtension.DataObjects
{
    /// <summary>
    /// A MES login.
    /// </summary>
    public class MesUser
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
