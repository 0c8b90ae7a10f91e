/*
 * Bundles the result of a stage win: a start number, the current and new stage records, item
 * templates, skin and item instances, and the account record.
 */
using System.Collections.Generic;

namespace BridaNo.Model
{
    public class map_win
    {
        public map_win() 
        {
            // The three lists start empty so results can be appended; the stage and account
            // references stay null until they are assigned.
            list_item = new List<template_item>();
            list_skin = new List<data_skin_instance>();
            list_sitem = new List<data_item_instance>();
        }
        public int startnum { get; set; }
        public date_stage_instance stage_cur { get; set; }
        public date_stage_instance stage_new { get; set; }
        public List<template_item> list_item { get; set; }
        public List<data_skin_instance> list_skin { get; set; }
        public List<data_item_instance> list_sitem { get; set; }
        public data_account_instance account_instance { get; set; }
    }
}
