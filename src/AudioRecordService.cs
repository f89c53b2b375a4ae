/*
 * Fetches audio records by sending a GET for the "records" path through the BaseService helper and
 * turning the JSON body into an AudioRecord array, behind an interface that ServiceManager can
 * hand out.
 */
using System.Collections.Generic;
using FunnySound.Models;
using Newtonsoft.Json;

namespace FunnySound.MobileServices
{
    public interface IAudioRecordService
    {
        IEnumerable<AudioRecord> Get();
    }

    public class AudioRecordService : BaseService, IAudioRecordService
    {
        public AudioRecordService()
        {
        }

        public IEnumerable<AudioRecord> Get()
        {
            string response = Get("records");
            // A null response means the request threw or got a non-success status, so callers
            // receive an empty array rather than null.
            if (response == null)
                return new AudioRecord[0];
            var records = (AudioRecord[])JsonConvert.DeserializeObject(response, typeof(AudioRecord[]));
            return records;
        }
    }
}
