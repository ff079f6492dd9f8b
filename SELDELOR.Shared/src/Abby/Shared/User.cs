/*
 * Default passwords and numeric ids for the two built-in users, Administrator and Caregiver.
 */
namespace SELDELOR.Abby.Shared
{
    public static class UserDefaultPassword
    {
        public static string Administrator = "<ADMINISTRATOR_DEFAULT_PASSWORD>";
        public static string Caregiver = "<CAREGIVER_DEFAULT_PASSWORD>";

    }

    // Keep in sync with Database
    public static class UserId
    {
        public static int Administrator = 1;
        public static int Caregiver = 2;
    }
}
