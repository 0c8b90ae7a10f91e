/*
 * Holds the static template tables in one place: bosses, stages, item drops and drop groups,
 * items, icons, questions and account levels. Every list stays null until assigned, since the
 * constructor is empty.
 */
using System.Collections.Generic;




namespace BridaNo.Model
{
    public class map_staic_temple
    {
        public map_staic_temple()
        {

        }
        public List<template_boss> list_boss { get; set; }
        public List<template_stage> list_stage { get; set; }
        public List<template_item_drop> list_itemdrop { get; set; }
        public List<template_item_drop_group> list_itemdrop_group { get; set; }
        public List<template_item> list_item { get; set; }
        public List<template_icon> list_icon { get; set; }
        public List<template_question> list_question { get; set; }
        public List<template_account_level> list_accountlevel { get; set; }
    }
}
