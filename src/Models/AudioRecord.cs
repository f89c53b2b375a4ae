/*
 * Plain data for one audio record: number, name and address.
 */
namespace FunnySound.Models
{
    public class AudioRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
