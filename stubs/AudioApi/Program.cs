// Stands in for the audio API server: serves the records and categories of a JSON data file.
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;

namespace FunnySound.Stubs.AudioApi
{
    public class Program
    {
        public static void Main(string[] args)
        {
            JsonElement data = JsonDocument.Parse(File.ReadAllText(args[0])).RootElement;
            WebApplication app = WebApplication.Create(args);
            app.MapGet("/api/records", () => data.GetProperty("records"));
            app.MapGet("/api/categories", (int appid) => data.GetProperty("categories").EnumerateArray()
                .Where(c => c.GetProperty("AppId").GetInt32() == appid));
            app.Run();
        }
    }
}
