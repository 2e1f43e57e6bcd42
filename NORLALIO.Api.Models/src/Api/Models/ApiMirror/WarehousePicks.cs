/*
 * A warehouse pick header: its number, source document and assigned user.
 */
namespace NORLALIO.Api.Models
{
    public class ApiWarehousePicks
    {
        public string No { get; set; }

        public string LVS_Source_Document_No { get; set; }

        public string Assigned_User_ID { get; set; }
    }
}
