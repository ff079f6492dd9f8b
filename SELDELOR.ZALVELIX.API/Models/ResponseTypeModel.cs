/*
 * Holds response type shapes. ResponseTypeModel nests its category object, while ResponseTypeItem
 * is a flat id and description pair with no category.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class ResponseTypeModel
    {
        public int Id { get; set; }

        public ResponseTypeCategoryModel ResponseTypeCategory { get; set; }

        public string Description { get; set; }
    }

    public class ResponseTypeCategoryModel
    {
        public int Id { get; set; }

        public string Description { get; set; }
    }

    public class ResponseTypeItem
    {
        public int Id { get; set; }

        public string Description { get; set; }
    }
}
