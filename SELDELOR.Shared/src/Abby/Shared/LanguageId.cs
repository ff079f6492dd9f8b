/*
 * Numeric ids for English and French, held as ints starting at one.
 */
namespace SELDELOR.Abby.Shared
{
    public static class LanguageId
    {
        public static int English = 1;
        public static int French = 2;
    }
}
