/*
 * Prints every audio record from the service registry, then the categories of the app whose number
 * is the first argument; int.Parse throws if that argument is missing or not a number.
 */
using System;
using FunnySound.Models;
using FunnySound.MobileServices;

namespace FunnySound.Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            ServiceManager.Initialize();
            foreach (AudioRecord record in ServiceManager.Get<IAudioRecordService>().Get())
            {
                Console.WriteLine("record {0} {1} {2}", record.Id, record.Name, record.Url);
            }

            foreach (Category category in new CategoryService().Get(int.Parse(args[0])))
            {
                Console.WriteLine("category {0} {1}", category.Id, category.Name);
            }
        }
    }
}
