/*
 * Requests the categories for one app by putting its id in the query, so appId 5 gives
 * "categories?appid=5", and turns the JSON body into a Category array.
 */
using System.Collections.Generic;
using FunnySound.Models;
using Newtonsoft.Json;

namespace FunnySound.MobileServices
{
    public class CategoryService : BaseService
    {
        public CategoryService()
        {
        }

        public IEnumerable<Category> Get(int appId)
        {
            string response = Get(string.Format("categories?appid={0}", appId));
            // Both a null body from a failed request and an empty body give an empty array.
            if (string.IsNullOrEmpty(response))
                return new Category[0];
            var categories = (Category[])JsonConvert.DeserializeObject(response, typeof(Category[]));
            return categories;
        }
    }
}
