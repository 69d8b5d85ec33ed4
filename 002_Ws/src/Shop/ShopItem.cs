/*
 * Holds one store product's listing fields. IsValid reports whether the product is currently on
 * sale by comparing the JST clock with its start and end time strings, unless isForceValid
 * bypasses the check.
 */
using System;
using UnityEngine;

namespace Shop
{
    class ShopItem
    {
        public uint purchase_id { get; set; }
        public string product_id { get; set; }
        public string description { get; set; }
        public string price { get; set; }
        public string currency { get; set; }
        public string name { get; set; }
        public int priority { get; set; }
        public int kind { get; set; }
        public int limit_num { get; set; }
        public uint vm_amount { get; set; }
        public uint vm_amount_free { get; set; }
        public string start_time { get; set; }
        public string end_time { get; set; }
        public bool isForceValid { get; set; }
        public bool IsValid()
        {
            if(isForceValid)
            {
                return true;
            }

            DateTime nowDt = Ws.WTTime.GetNowJST();
            // Both bounds are inclusive, so a current time equal to start_time or end_time counts
            // as valid. The strings are parsed with DateTime.Parse on every call.
            if (nowDt < DateTime.Parse(this.start_time) || nowDt > DateTime.Parse(this.end_time))
            {
                Debug.Log(this.product_id + "is not valid now!");
                return false;
            }
            return true;
        }
    }
}
