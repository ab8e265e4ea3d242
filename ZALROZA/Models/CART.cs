/*
 * Rows of the local CART table, which sqlite-net builds from this class. The local database sums
 * i_damt, i_qty and i_deptdiscA per i_cust to give the cart totals. Submitting sends every row of
 * one i_cust to the server, and deletes those rows when the answer starts with Invoice.
 */
using System;
using SQLite;

namespace ZALROZA.Models
{
    /// <summary>A cart line waiting to be submitted.</summary>
    public class CART
    {
        /// <summary>
        /// SQLite assigns this on insert, so a new line can leave it at 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int i_num { get; set; }
        public string i_cust { get; set; }
        public string i_billmain { get; set; }
        public string i_user { get; set; }
        public string i_item { get; set; }
        public string i_desc1 { get; set; }
        public string i_size { get; set; }
        public string i_unit { get; set; }
        public string i_dept { get; set; }
        public string i_ispack { get; set; }
        public string i_cartdisplay1 { get; set; }
        public string i_cartdisplay2 { get; set; }
        public decimal i_qty { get; set; }
        public decimal i_pri { get; set; }
        public decimal i_cost { get; set; }
        public decimal i_damt { get; set; }
        public decimal i_deptdiscP { get; set; }
        public decimal i_deptdiscA { get; set; }
        public decimal i_profit { get; set; }
        public decimal i_comm { get; set; }
        public DateTime i_oderdate { get; set; }
        public DateTime i_invoicedate { get; set; }
    }
}
