/*
 * Pairs a number with a serial string for one local binding entry.
 */
namespace K12AdapterLibrary.Models
{
    public class LocalAdapterBindModel
    {
        public int Number { get; set; }

        public string SN { get; set; }
    }
}
