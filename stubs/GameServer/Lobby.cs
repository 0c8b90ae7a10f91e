// Server stand-in, logic server part: roles and skins (switch, unlock, wear, take off, compose) and
// the unlock and compose conditions of template_condition.
using System.Linq;
using BridaNo.Model;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        Reply GetRoleChange(JObject req)
        {
            Account a = Acc(req);
            int id = Int(req, "role_template_id");
            if (!a.Roles.Any(r => r.role_template_id == id))
            {
                throw new Refusal(2, "还没有解锁这个角色");
            }
            a.Roles.ForEach(r => r.role_state = r.role_template_id == id ? 1 : 2);
            return Ok(a.Roles);
        }

        Reply GetRoleUnlock(JObject req)
        {
            Account a = Acc(req);
            int id = Int(req, "role_template_id");
            template_role role = roleTable.Find(r => r.role_template_id == id);
            if (role == null)
            {
                throw new Refusal(2, "没有这个角色");
            }
            if (a.Roles.Any(r => r.role_template_id == id))
            {
                throw new Refusal(2, "已经拥有这个角色");
            }
            Meet(a, role.role_unlock_condition_id);
            a.Roles.Add(NewRole(a, id, 2));
            return Ok(new map_change_role { list_role = a.Roles, list_skin = a.Skins, coin = a.Coin, diamond = a.Diamond });
        }

        /// <summary>Wears a skin; a worn skin of the same role comes off. Skin 0 (none chosen) changes nothing.</summary>
        Reply GetSkinChange(JObject req)
        {
            Account a = Acc(req);
            int id = Int(req, "skin_template_id");
            if (id != 0)
            {
                data_skin_instance skin = a.Skins.Find(s => s.skin_template_id == id && s.skin_state != 3);
                if (skin == null)
                {
                    throw new Refusal(2, "还没有获得这个皮肤");
                }
                int role = RoleOfSkin(id);
                foreach (data_skin_instance s in a.Skins.Where(s => s.skin_state == 1 && RoleOfSkin(s.skin_template_id ?? 0) == role))
                {
                    s.skin_state = 2;
                }
                skin.skin_state = 1;
            }
            return Ok(a.Skins);
        }

        Reply GetSkinCancle(JObject req)
        {
            Account a = Acc(req);
            int id = Int(req, "skin_template_id");
            data_skin_instance skin = a.Skins.Find(s => s.skin_template_id == id && s.skin_state == 1);
            if (skin == null)
            {
                throw new Refusal(2, "没有穿戴这个皮肤");
            }
            skin.skin_state = 2;
            return Ok(a.Skins);
        }

        /// <summary>Composes a skin by its first composition's conditions; the items it names are used up.</summary>
        Reply GetSkinCompose(JObject req)
        {
            Account a = Acc(req);
            int id = Int(req, "skin_template_id");
            if (!skinTable.Any(s => s.skin_template_id == id))
            {
                throw new Refusal(2, "没有这个皮肤");
            }
            if (a.Skins.Any(s => s.skin_template_id == id && s.skin_state != 3))
            {
                throw new Refusal(2, "已经拥有这个皮肤");
            }
            template_skin_composition recipe = compositionTable.Where(c => c.skin_template_id == id).OrderBy(c => c.skin_composition_condition_group_id).FirstOrDefault();
            if (recipe == null)
            {
                throw new Refusal(2, "这个皮肤不能合成");
            }
            Meet(a, recipe.skin_composition_condition_group_id);
            a.Skins.RemoveAll(s => s.skin_template_id == id);
            a.Skins.Add(NewSkin(a, id));
            return Ok(new map_change_skin_item { list_skin = a.Skins, list_item = a.Items, coin = a.Coin, diamond = a.Diamond });
        }

        int RoleOfSkin(int skinTemplateId)
        {
            template_skin t = skinTable.Find(s => s.skin_template_id == skinTemplateId);
            return t == null ? 0 : t.role_template_id;
        }

        /// <summary>
        /// Checks every condition of the group (refused with what is missing), then pays the spent
        /// ones: 1 level, 2 title, 3/4 coin (4 spent), 5/6 diamond (6 spent), 7 total top-up,
        /// 8 stage cleared, 9 task claimed, 10 item count (spent).
        /// </summary>
        void Meet(Account a, int group)
        {
            var list = conditionTable.FindAll(c => c.condition_group_id == group);
            foreach (template_condition c in list)
            {
                int p1 = c.condition_param1, p2 = c.condition_param2;
                string lack = null;
                switch (c.condition_type)
                {
                    case 1: lack = a.Level < p1 ? "等级不足" + p1 + "级" : null; break;
                    case 2: lack = "还没有获得所需的称号"; break;
                    case 3: case 4: lack = a.Coin < p1 ? "金币不足" + p1 : null; break;
                    case 5: case 6: lack = a.Diamond < p1 ? "钻石不足" + p1 : null; break;
                    case 7: lack = (a.Info.account_total_recharge ?? 0) < p1 ? "累计充值不足" + p1 : null; break;
                    case 8: lack = a.Stages.Any(s => s.stage_template_id == p1 && s.stage_first_pass_date != null) ? null : "还没有通关所需的关卡"; break;
                    case 9: lack = a.Tasks.Any(t => t.task_template_id == p1 && t.task_state == 3) ? null : "还没有完成所需的任务"; break;
                    case 10: lack = ItemCount(a, p1) < p2 ? ItemName(p1) + "不足" + p2 + "个" : null; break;
                }
                if (lack != null)
                {
                    throw new Refusal(2, lack);
                }
            }
            foreach (template_condition c in list)
            {
                if (c.condition_type == 4)
                {
                    a.Coin -= c.condition_param1;
                }
                if (c.condition_type == 6)
                {
                    a.Diamond -= c.condition_param1;
                }
                if (c.condition_type == 10)
                {
                    data_item_instance item = a.Items.Find(i => i.item_template_id == c.condition_param1);
                    item.item_stack_num -= c.condition_param2;
                    if (item.item_stack_num <= 0)
                    {
                        a.Items.Remove(item);
                    }
                }
            }
        }

        static int ItemCount(Account a, int itemTemplateId)
        {
            return a.Items.Where(i => i.item_template_id == itemTemplateId).Sum(i => i.item_stack_num ?? 0);
        }

        string ItemName(int itemTemplateId)
        {
            template_item t = itemTable.Find(i => i.item_template_id == itemTemplateId);
            return t == null ? "道具" : t.item_name;
        }

        /// <summary>The model a member shows: the active role's, or its worn skin's.</summary>
        int ModelOf(Account a)
        {
            data_role_instance active = a.Roles.Find(r => r.role_state == 1) ?? a.Roles.FirstOrDefault();
            int role = active == null ? 0 : active.role_template_id ?? 0;
            data_skin_instance worn = a.Skins.Find(s => s.skin_state == 1 && RoleOfSkin(s.skin_template_id ?? 0) == role);
            template_skin skin = worn == null ? null : skinTable.Find(s => s.skin_template_id == worn.skin_template_id);
            template_role t = roleTable.Find(r => r.role_template_id == role);
            return skin != null ? skin.skin_init_model_id : t != null ? t.role_init_model_id : 0;
        }
    }
}
