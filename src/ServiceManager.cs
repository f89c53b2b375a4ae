/*
 * Keeps a static registry of service instances. Initialize must run before Get<T>, which returns
 * the first registered object assignable to T, or default(T), null for interfaces, when none
 * matches.
 */
using System.Collections.Generic;

namespace FunnySound.MobileServices
{
    public class ServiceManager
    {
        private static readonly List<object> _interfaces = new List<object>();

        public ServiceManager()
        {
        }

        public static void Initialize()
        {
            IAudioRecordService audioRecordService = new AudioRecordService();
            // A second call to Initialize adds another instance, but Get<T> still returns the
            // first one.
            _interfaces.Add(audioRecordService);
        }

        public static T Get<T>()
        {
            foreach (object i in _interfaces)
            {
                if (i is T)
                {
                    return (T)i;
                }
            }

            return default(T);
        } 
    }
}
