using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BridaNo.Model;

/// <summary>
/// Holds every table as a public list that starts empty and gets data only from LoadAllCfg. Code
/// that reads a list before that call sees zero entries rather than an error.
/// </summary>
public class DataController : Singleton<DataController>
{
    /// <summary>
    /// Each list keeps its rows in file order. Duplicate ids are all kept, so a search by id finds
    /// whichever match it reaches first. Several row types carry a column named after another
    /// table's id, such as item_drop_group_id; the loader copies these as plain integers and checks
    /// no link between tables.
    /// </summary>
    public List<template_stage> list_template = new List<template_stage>();
    public List<template_boss> list_boss = new List<template_boss>();
    public List<template_item_drop> list_itemdrop = new List<template_item_drop>();
    public List<template_item_drop_group> list_itemdrop_group = new List<template_item_drop_group>();
    public List<template_item> list_item = new List<template_item>();
    public List<template_icon> list_icon = new List<template_icon>();
    public List<template_chat> list_chat = new List<template_chat>();
    public List<template_stage_chat> list_stage_chat = new List<template_stage_chat>();
    public List<template_role> list_role = new List<template_role>();
    public List<template_role_model> list_role_model = new List<template_role_model>();
    public List<template_condition> list_condition = new List<template_condition>();
    public List<template_skin> list_skin = new List<template_skin>();
    public List<template_skin_composition> list_skin_composition = new List<template_skin_composition>();
    public List<template_goodsx> list_good = new List<template_goodsx>();
    public List<template_sound> list_sound = new List<template_sound>();
    public List<template_task> list_task = new List<template_task>();
    public List<template_grow_task> list_grow_task = new List<template_grow_task>();
    public List<template_daily_task> list_daily_task = new List<template_daily_task>();
    public List<template_recharge> list_recharge = new List<template_recharge>();
    public List<template_ios_recharge> list_ios_recharge = new List<template_ios_recharge>();
    public List<template_map> list_map = new List<template_map>();
    public List<template_map_file> list_map_file = new List<template_map_file>();
    public List<template_map_effect> list_map_effect = new List<template_map_effect>();
    public List<template_effect> list_effect = new List<template_effect>();
    public List<template_activity> list_activity = new List<template_activity>();
    public List<template_activity_task> list_activity_task = new List<template_activity_task>();

    /// <summary>
    /// Fills all twenty-six lists in one pass, one table after another, in the order of the blocks
    /// below. Rows are appended and no list is cleared here, so a second call adds a second copy of
    /// every row. Only the per-row work is inside a try, so an exception thrown by
    /// CsvData.LoadExcelFormCSV itself leaves this method with the tables up to that point filled
    /// and the rest empty.
    /// </summary>
    public void LoadAllCfg()
    {
        // Every table block follows this pattern, with only the column map changing: one string
        // per line, each split into cells and mapped by index.
        string[] template_stage_array = CsvData.LoadExcelFormCSV("template_stage");
        foreach (string line in template_stage_array)
        {
            // The split is on every comma and does not handle quotes, so a cell must not contain a
            // comma. Example: an item description "Heals, then shields" becomes two cells, "Heals"
            // and " then shields". Every later column moves one place right, item_type then parses
            // " then shields", the parse throws, and the item is dropped.
            string[] cell = line.Split(',');
            // A line with no comma gives one cell, so blank lines and one-cell lines are passed
            // over without trying a parse.
            if (cell.Length > 1)
            {
                // The empty catch takes every exception from this row: a cell index past the end
                // of a short row, an empty or non-numeric cell (FormatException), or a number
                // outside the int range (OverflowException). All of them are ignored without a
                // log.
                try
                {
                    template_stage _model = new template_stage();
                    // A line whose first cell is not an integer, such as a text header row, throws
                    // here and is skipped like any other bad row. Int32 parsing accepts leading
                    // and trailing spaces, so " 12" still reads as 12.
                    _model.stage_template_id = Convert.ToInt32(cell[0]);
                    _model.stage_name = cell[1];
                    _model.stage_desc = cell[2];
                    _model.stage_icon_id = Convert.ToInt32(cell[3]);
                    _model.stage_map_id = Convert.ToInt32(cell[4]);
                    _model.stage_theme_id = Convert.ToInt32(cell[5]);
                    _model.stage_type = Convert.ToInt32(cell[6]);
                    _model.stage_question_min_level = Convert.ToInt32(cell[7]);
                    _model.stage_question_max_level = Convert.ToInt32(cell[8]);
                    _model.stage_boss_template_id = Convert.ToInt32(cell[9]);
                    _model.stage_unlock_next_id = Convert.ToInt32(cell[10]);
                    _model.stage_player_max = Convert.ToInt32(cell[11]);
                    _model.stage_enter_times_max = Convert.ToInt32(cell[12]);
                    _model.stage_bouns_first_id = Convert.ToInt32(cell[13]);
                    _model.stage_bouns_normal_id = Convert.ToInt32(cell[14]);
                    _model.stage_enter_condition_id = Convert.ToInt32(cell[15]);


                    // Add is the last statement in the try, so a row that fails on any column
                    // never reaches the list. A half-filled model is never stored. A stage row
                    // needs at least 16 cells, indices 0 to 15; a row with 15 cells throws on
                    // cell[15], and that stage is missing from list_template.
                    list_template.Add(_model);
                }
                catch { }

            }


        }

        string[] template_boss_array = CsvData.LoadExcelFormCSV("template_boss");
        foreach (string line in template_boss_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_boss _model = new template_boss();
                    // Worked row: "5,Golem,12,Slow giant,1000" gives boss id 5, name "Golem", head
                    // image id 12, the description, and init hp 1000. Cells after index 4 are
                    // ignored, so extra columns do no harm.
                    _model.boss_template_id = Convert.ToInt32(cell[0]);
                    _model.boss_name = cell[1];
                    _model.boss_head_image_id = Convert.ToInt32(cell[2]);
                    _model.boss_desc = cell[3];
                    _model.boss_init_hp = Convert.ToInt32(cell[4]);


                    list_boss.Add(_model);
                }
                catch { }

            }


        }
        // Drop rows have three integer cells, and drop-group rows below have five.
        string[] template_itemdrop_array = CsvData.LoadExcelFormCSV("template_item_drop");
        foreach (string line in template_itemdrop_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_item_drop _model = new template_item_drop();
                    _model.item_drop_template_id = Convert.ToInt32(cell[0]);
                    _model.item_drop_type = Convert.ToInt32(cell[1]);
                    _model.item_drop_group_id = Convert.ToInt32(cell[2]);


                    list_itemdrop.Add(_model);
                }
                catch { }

            }


        }
        string[] template_itemdrop_group_array = CsvData.LoadExcelFormCSV("template_item_drop_group");
        foreach (string line in template_itemdrop_group_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_item_drop_group _model = new template_item_drop_group();
                    _model.item_drop_group_template_id = Convert.ToInt32(cell[0]);
                    _model.item_drop_group_id = Convert.ToInt32(cell[1]);
                    _model.item_template_id = Convert.ToInt32(cell[2]);
                    _model.item_num = Convert.ToInt32(cell[3]);
                    // item_get_chance is stored as read. This loader checks no range on it and
                    // does not check that the chances within a group add up to anything.
                    _model.item_get_chance = Convert.ToInt32(cell[4]);


                    list_itemdrop_group.Add(_model);
                }
                catch { }

            }


        }
        // An item needs 7 cells. The description at index 3 is a string, so a comma in it pushes
        // item_type onto text and drops the row.
        string[] template_item_array = CsvData.LoadExcelFormCSV("template_item");
        foreach (string line in template_item_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_item _model = new template_item();
                    _model.item_template_id = Convert.ToInt32(cell[0]);
                    _model.item_name = cell[1];
                    _model.item_icon_id = Convert.ToInt32(cell[2]);
                    _model.item_desc = cell[3];
                    _model.item_type = Convert.ToInt32(cell[4]);
                    _model.item_stack_max = Convert.ToInt32(cell[5]);
                    _model.change_template_id = Convert.ToInt32(cell[6]);


                    list_item.Add(_model);
                }
                catch { }

            }


        }

        // Icon paths and names are kept exactly as split, surrounding spaces included. Unlike the
        // map and effect tables further down, this table is not trimmed.
        string[] template_icon_array = CsvData.LoadExcelFormCSV("template_icon");
        foreach (string line in template_icon_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_icon _model = new template_icon();
                    _model.icon_template_id = Convert.ToInt32(cell[0]);
                    _model.icon_file_path = cell[1];
                    _model.icon_file_name = cell[2];


                    list_icon.Add(_model);
                }
                catch { }

            }


        }

        string[] template_chat_array = CsvData.LoadExcelFormCSV("template_chat");
        foreach (string line in template_chat_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    // chat_text sits in the middle of the row, before chat_type, so text with a
                    // comma moves chat_type onto text and the whole line is lost.
                    template_chat _model = new template_chat();
                    _model.chat_template_id = Convert.ToInt32(cell[0]);
                    _model.chat_group_id = Convert.ToInt32(cell[1]);
                    _model.chat_head_image_id = Convert.ToInt32(cell[2]);
                    _model.chat_name = cell[3];
                    _model.chat_text = cell[4];
                    _model.chat_type = Convert.ToInt32(cell[5]);




                    list_chat.Add(_model);
                }
                catch { }

            }


        }
        // Stage chat rows are seven integers. Index 1 is read into stage_template_id, and no
        // lookup against list_template is done here.
        string[] template_stage_chat_array = CsvData.LoadExcelFormCSV("template_stage_chat");
        foreach (string line in template_stage_chat_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_stage_chat _model = new template_stage_chat();
                    _model.stage_chat_config_id = Convert.ToInt32(cell[0]);
                    _model.stage_template_id = Convert.ToInt32(cell[1]);
                    _model.stage_chat_before_battle_id = Convert.ToInt32(cell[2]);
                    _model.stage_chat_right_id = Convert.ToInt32(cell[3]);
                    _model.stage_chat_wrong_id = Convert.ToInt32(cell[4]);
                    _model.stage_chat_lose_id = Convert.ToInt32(cell[5]);
                    _model.stage_chat_win_id = Convert.ToInt32(cell[6]);

                    list_stage_chat.Add(_model);
                }
                catch { }

            }


        }

        string[] template_role_array = CsvData.LoadExcelFormCSV("template_role");
        foreach (string line in template_role_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_role _model = new template_role();
                    _model.role_template_id = Convert.ToInt32(cell[0]);
                    _model.role_name = cell[1];
                    _model.role_init_model_id = Convert.ToInt32(cell[2]);
                    _model.role_init_voice_id = Convert.ToInt32(cell[3]);
                    _model.role_special_voice_id = Convert.ToInt32(cell[4]);
                    _model.role_unlock_condition_id = Convert.ToInt32(cell[5]);
                    _model.role_head_image_id = Convert.ToInt32(cell[6]);

                    list_role.Add(_model);
                }
                catch { }

            }


        }
        string[] template_role_model_array = CsvData.LoadExcelFormCSV("template_role_model");
        foreach (string line in template_role_model_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_role_model _model = new template_role_model();
                    _model.role_model_template_id = Convert.ToInt32(cell[0]);
                    _model.role_model_file_path = cell[1];
                    _model.role_model_file_name = cell[2];
                    // The invariant culture means the decimal point is always '.', whatever the
                    // device locale. "1.5" reads as 1.5 everywhere. "1,5" is split apart earlier
                    // by the comma and never reaches this call.
                    _model.role_model_zoom_x = Convert.ToDouble(cell[3], CultureInfo.InvariantCulture);
                    _model.role_model_zoom_y = Convert.ToDouble(cell[4], CultureInfo.InvariantCulture);

                    list_role_model.Add(_model);
                }
                catch { }

            }


        }
        // Condition rows are five integers: an id, a group id, a type and two params. The params
        // are stored as read.
        string[] template_condition_array = CsvData.LoadExcelFormCSV("template_condition");
        foreach (string line in template_condition_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_condition _model = new template_condition();
                    _model.condition_template_id = Convert.ToInt32(cell[0]);
                    _model.condition_group_id = Convert.ToInt32(cell[1]);
                    _model.condition_type = Convert.ToInt32(cell[2]);
                    _model.condition_param1 = Convert.ToInt32(cell[3]);
                    _model.condition_param2 = Convert.ToInt32(cell[4]);
                    list_condition.Add(_model);
                }
                catch { }

            }


        }


        string[] template_skin_array = CsvData.LoadExcelFormCSV("template_skin");
        foreach (string line in template_skin_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_skin _model = new template_skin();
                    _model.skin_template_id = Convert.ToInt32(cell[0]);
                    // A skin row needs 9 cells and ends with role_template_id at index 8.
                    _model.skin_init_name = (cell[1]);
                    _model.skin_init_model_id = Convert.ToInt32(cell[2]);
                    _model.skin_init_voice_id = Convert.ToInt32(cell[3]);
                    _model.skin_special_voice_id = Convert.ToInt32(cell[4]);
                    _model.skin_head_image_id = Convert.ToInt32(cell[5]);
                    _model.skin_type = Convert.ToInt32(cell[6]);
                    _model.skin_use_time = Convert.ToInt32(cell[7]);
                    _model.role_template_id = Convert.ToInt32(cell[8]);


                    list_skin.Add(_model);
                }
                catch { }

            }


        }
        // The file is named "template_goods", while the list is list_good and holds
        // template_goodsx rows. All four cells are integers.
        string[] template_good_array = CsvData.LoadExcelFormCSV("template_goods");
        foreach (string line in template_good_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_goodsx _model = new template_goodsx();
                    _model.mall_goods_template_id = (Convert.ToInt32(cell[0]));
                    _model.item_template_id = (Convert.ToInt32(cell[1]));
                    _model.money_type = (Convert.ToInt32(cell[2]));
                    _model.goods_price = (Convert.ToInt32(cell[3]));

                    list_good.Add(_model);
                }
                catch { }

            }


        }
        // Sound rows mix two untrimmed strings at indices 1 and 2 with four integers.
        string[] template_sound_array = CsvData.LoadExcelFormCSV("template_sound");
        foreach (string line in template_sound_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_sound _model = new template_sound();
                    _model.sound_template_id = Convert.ToInt32(cell[0]);
                    _model.sound_file_path = (cell[1]);
                    _model.sound_file_name = (cell[2]);
                    _model.sound_use_type = Convert.ToInt32(cell[3]);
                    _model.sound_voice_power = Convert.ToInt32(cell[4]);
                    _model.sound_circle_type = Convert.ToInt32(cell[5]);

                    list_sound.Add(_model);
                }
                catch { }

            }


        }
        // This table is read after sounds, but list_skin_composition is its own list, so the order
        // of blocks changes no result.
        string[] template_skin_composition_array = CsvData.LoadExcelFormCSV("template_skin_composition");
        foreach (string line in template_skin_composition_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_skin_composition _model = new template_skin_composition();
                    _model.skin_composition_template_id = Convert.ToInt32(cell[0]);
                    _model.skin_template_id = Convert.ToInt32(cell[1]);
                    _model.skin_composition_type = Convert.ToInt32(cell[2]);
                    _model.skin_composition_condition_group_id = Convert.ToInt32(cell[3]);

                    list_skin_composition.Add(_model);
                }
                catch { }

            }


        }
        // Task rows have three integers: an id, a type, and task_type_template_id.
        string[] template_task_array = CsvData.LoadExcelFormCSV("template_task");
        foreach (string line in template_task_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_task _model = new template_task();
                    _model.task_template_id = Convert.ToInt32(cell[0]);
                    _model.task_type = (Convert.ToInt32(cell[1]));
                    _model.task_type_template_id = (Convert.ToInt32(cell[2]));



                    list_task.Add(_model);
                }
                catch { }

            }


        }
        // A grow task needs 10 cells, with text name and description at indices 1 and 2, so commas
        // in those cells break the row.
        string[] template_grow_task_array = CsvData.LoadExcelFormCSV("template_grow_task");
        foreach (string line in template_grow_task_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_grow_task _model = new template_grow_task();
                    _model.task_grow_template_id = Convert.ToInt32(cell[0]);
                    _model.task_grow_template_name = (cell[1]);
                    _model.task_grow_template_describe = (cell[2]);
                    _model.task_grow_template_icon_id = (Convert.ToInt32(cell[3]));
                    _model.task_infront_id = (Convert.ToInt32(cell[4]));
                    _model.unlock_task_template_id = (Convert.ToInt32(cell[5]));
                    _model.task_grow_type = (Convert.ToInt32(cell[6]));
                    _model.task_grow_param_one = (Convert.ToInt32(cell[7]));
                    _model.task_grow_param_two = (Convert.ToInt32(cell[8]));
                    _model.item_drop_group_id = (Convert.ToInt32(cell[9]));


                    list_grow_task.Add(_model);
                }
                catch { }

            }


        }
        // A daily task uses the same shape as a grow task without the infront and unlock columns:
        // 8 cells, with item_drop_group_id at index 7.
        string[] template_daily_task_array = CsvData.LoadExcelFormCSV("template_daily_task");
        foreach (string line in template_daily_task_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_daily_task _model = new template_daily_task();
                    _model.task_daily_template_id = Convert.ToInt32(cell[0]);
                    _model.task_daily_template_name = (cell[1]);
                    _model.task_daily_template_describe = (cell[2]);
                    _model.task_daily_template_icon_id = (Convert.ToInt32(cell[3]));
                    _model.task_daily_type = (Convert.ToInt32(cell[4]));
                    _model.task_daily_param_one = (Convert.ToInt32(cell[5]));
                    _model.task_daily_param_two = (Convert.ToInt32(cell[6]));
                    _model.item_drop_group_id = (Convert.ToInt32(cell[7]));


                    list_daily_task.Add(_model);
                }
                catch { }

            }


        }
        string[] template_recharge_array = CsvData.LoadExcelFormCSV("template_recharge");
        foreach (string line in template_recharge_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_recharge _model = new template_recharge();
                    _model.recharge_template_id = Convert.ToInt32(cell[0]);
                    _model.recharge_icon_id = (Convert.ToInt32(cell[1]));
                    _model.recharge_consume_coin_type = (Convert.ToInt32(cell[2]));
                    _model.recharge_consume_coin_number = (Convert.ToInt32(cell[3]));
                    _model.recharge_get_coin_type = (Convert.ToInt32(cell[4]));
                    _model.recharge_get_coin_number = (Convert.ToInt32(cell[5]));
                    // General recharge rows need 7 cells because of recharge_platform at index 6.
                    // A row with only 6 cells throws here and is dropped.
                    _model.recharge_platform = (Convert.ToInt32(cell[6]));
                    list_recharge.Add(_model);
                }
                catch { }

            }


        }
        // iOS recharge rows have no platform column, so 6 cells are enough, and the first column
        // fills ios_recharge_template_id.
        string[] template_ios_recharge_array = CsvData.LoadExcelFormCSV("template_ios_recharge");
        foreach (string line in template_ios_recharge_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_ios_recharge _model = new template_ios_recharge();
                    _model.ios_recharge_template_id = Convert.ToInt32(cell[0]);
                    _model.recharge_icon_id = (Convert.ToInt32(cell[1]));
                    _model.recharge_consume_coin_type = (Convert.ToInt32(cell[2]));
                    _model.recharge_consume_coin_number = (Convert.ToInt32(cell[3]));
                    _model.recharge_get_coin_type = (Convert.ToInt32(cell[4]));
                    _model.recharge_get_coin_number = (Convert.ToInt32(cell[5]));
                  
                    list_ios_recharge.Add(_model);
                }
                catch { }

            }


        }
        string[] template_map_array = CsvData.LoadExcelFormCSV("template_map");
        foreach (string line in template_map_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_map _model = new template_map();
                    _model.map_template_id = Convert.ToInt32(cell[0]);
                    _model.map_group_id = Convert.ToInt32(cell[1]);
                    _model.effect_group_id = Convert.ToInt32(cell[2]);


                    list_map.Add(_model);
                }
                catch { }

            }


        }
        string[] template_map_file_array = CsvData.LoadExcelFormCSV("template_map_file");
        foreach (string line in template_map_file_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_map_file _model = new template_map_file();
                    _model.map_file_template_id = Convert.ToInt32(cell[0]);
                    _model.map_group_id = Convert.ToInt32(cell[1]);
                    // Trim takes surrounding whitespace off the path and name. The other string
                    // cells in these tables keep theirs, except in the effect, activity and
                    // activity-task tables, which also trim.
                    _model.map_file_path = cell[2].Trim();
                    _model.map_file_name = cell[3].Trim();


                    list_map_file.Add(_model);
                }
                catch { }

            }


        }
        string[] template_map_effect_array = CsvData.LoadExcelFormCSV("template_map_effect");
        foreach (string line in template_map_effect_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_map_effect _model = new template_map_effect();
                    _model.map_effect_configure_id = Convert.ToInt32(cell[0]);
                    _model.effect_group_id = Convert.ToInt32(cell[1]);
                    _model.effect_template_id = Convert.ToInt32(cell[2]);
                    // Map effect rows hold an effect_template_id and an integer chance for each
                    // effect group id. The chance is not range-checked here.
                    _model.effect_get_chance = Convert.ToInt32(cell[3]);


                    list_map_effect.Add(_model);
                }
                catch { }

            }


        }
        string[] template_effect_array = CsvData.LoadExcelFormCSV("template_effect");
        foreach (string line in template_effect_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_effect _model = new template_effect();
                    _model.effect_template_id = Convert.ToInt32(cell[0]);
                    _model.effect_file_path = cell[1].Trim();
                    _model.effect_file_name = cell[2].Trim();
                    _model.effect_type = Convert.ToInt32(cell[3]);
                    _model.effect_lock_type = Convert.ToInt32(cell[4]);


                    list_effect.Add(_model);
                }
                catch { }

            }


        }
        string[] template_activity_array = CsvData.LoadExcelFormCSV("template_activity");
        foreach (string line in template_activity_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_activity _model = new template_activity();
                    _model.activity_template_id = Convert.ToInt32(cell[0]);
                    // The name-icon cell is trimmed before parsing. Surrounding spaces parse
                    // anyway, so a cell that is empty after trimming still throws and drops the
                    // activity.
                    _model.activity_template_name_icon = Convert.ToInt32(cell[1].Trim());
                    _model.activity_template_name = cell[2].Trim();
                    _model.activity_template_describe_icon = Convert.ToInt32(cell[3]);
                    _model.activity_template_describe = cell[4];
                    _model.activity_type = Convert.ToInt32(cell[5]);
                    // The date is read the same on every device, whatever its culture. An
                    // unparsable date drops the whole activity.
                    _model.activity_start_date = Convert.ToDateTime(cell[6], CultureInfo.InvariantCulture);
                    _model.activity_continued_time = Convert.ToInt32(cell[7]);
                    _model.activity_refresh_cycle = Convert.ToInt32(cell[8]);
                    // task_activity_group_id is copied as an integer, and activity tasks below
                    // carry a column with the same name. Nothing here checks that a group has any
                    // tasks.
                    _model.task_activity_group_id = Convert.ToInt32(cell[9]);
                    _model.activity_complete_type = Convert.ToInt32(cell[10]);



                    list_activity.Add(_model);
                }
                catch { }

            }


        }
        string[] template_activity_task_array = CsvData.LoadExcelFormCSV("template_activity_task");
        foreach (string line in template_activity_task_array)
        {
            string[] cell = line.Split(',');
            if (cell.Length > 1)
            {
                try
                {
                    template_activity_task _model = new template_activity_task();
                    _model.task_activity_template_id = Convert.ToInt32(cell[0]);
                    // An activity task needs 10 cells. The name at index 2 is trimmed, but the
                    // description at index 3 is not.
                    _model.task_activity_group_id = Convert.ToInt32(cell[1].Trim());
                    _model.task_activity_template_name = cell[2].Trim();
                    _model.task_activity_template_describe = cell[3];
                    _model.task_activity_condition_type = Convert.ToInt32(cell[4]);
                    _model.task_activity_condition_param = Convert.ToInt32(cell[5]);
                    _model.task_activity_type = Convert.ToInt32(cell[6]);
                    _model.task_activity_param_one = Convert.ToInt32(cell[7]);
                    _model.task_activity_param_two = Convert.ToInt32(cell[8]);
                    // item_drop_group_id is copied as an integer, as in the grow and daily task
                    // tables.
                    _model.item_drop_group_id = Convert.ToInt32(cell[9]);

                    list_activity_task.Add(_model);
                }
                catch { }

            }


        }
    }

}
