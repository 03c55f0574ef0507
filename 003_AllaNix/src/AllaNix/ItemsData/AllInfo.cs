using AllaNix.Methods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AllaNix.ItemsData
{
    public class AllInfo
    {
        public List<ObjectItems> ObjectDict { get; set; }
        public List<UsersItems> UserDict { get; set; }

        public List<TablesItems> TableDict { get; set; }
        public List<string> ListLocation { get; set; }

        public async Task GetAll()
        {
            // Both lists are null if a request failed; without tables the locations are null too,
            // which the callers check.
            TableDict = await MethodExecute.GetTablesItems();
            ObjectDict = await MethodExecute.GetListObjects();
            ListLocation = null;
            if (TableDict == null) return;

            TableDict = TableDict.OrderBy(x => x.Location).ToList();

            //Разбиение списка столов по локациям
            ListLocation = new List<string>();
            // "Все" heads the list as the all-locations choice, ahead of the distinct locations in
            // sorted order.
            ListLocation.Add("Все");
            ListLocation.AddRange(TableDict.Select(x => x.Location).Distinct());

        }

        

        /// <summary>
        /// True only for 13-digit barcodes starting with "28"; a null barcode throws.
        /// </summary>
        public static bool IsWeightPrefix(string barcode)
        {
            if (barcode.Length != 13) return false;

            // Весовые начинаются на 28
            if (barcode.StartsWith("28"))
                return true;

            return false;
        }
    }

}
