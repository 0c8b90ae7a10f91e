/*
 * Runs the shop panel. On awake it finds the scroll content and its item_shop template row, hooks
 * the shop and charge tab toggles, shows balances and builds the goods list. LoadShop clones the
 * template once for each entry in DataController's goods list. It fills each clone from the item
 * and icon tables and names its buy button after the goods id, so Role_Clieck can post a purchase
 * request with that id. Server replies come back through Execute. Charging is handed to ChargeUI.
 */
using DG.Tweening;
using UICore;
using UnityEngine;
using UnityEngine.UI;
using BridaNo.Model;

public class ShopUI : BaseUI
{
    GameObject shop_scroll;
    GameObject itemdata;

    GameObject tg_shop;
    GameObject tg_charge;

    Text txt_gold;
    Text txt_zuan;
    Text txt_name;
    Text txt_num;
    public ShopUI()
    {

    }

    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
        shop_scroll = GameTool.FindTheChild(gameObject, "shop_scroll").gameObject;
        itemdata = GameTool.FindTheChild(shop_scroll, "item_shop").gameObject;

        tg_shop = GameTool.FindTheChild(gameObject, "tg_shop").gameObject;
        tg_charge = GameTool.FindTheChild(gameObject, "tg_charge").gameObject;

        // onValueChanged fires for both on and off; Toggle_Clieck does work only for the toggle
        // that is now on.
        tg_shop.GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
        {
            Toggle_Clieck(tg_shop);
        });
        tg_charge.GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
        {
            Toggle_Clieck(tg_charge);
        });

        txt_gold = GameTool.FindTheChild(gameObject, "txt_gold").gameObject.GetComponent<Text>();
        txt_zuan = GameTool.FindTheChild(gameObject, "txt_zuan").gameObject.GetComponent<Text>();

        txt_name = GameTool.FindTheChild(gameObject, "txt_name").gameObject.GetComponent<Text>();
        txt_num = GameTool.FindTheChild(gameObject, "txt_num").gameObject.GetComponent<Text>();




        BindFont(true, txt_gold, txt_zuan);

        BindFont(false, txt_name, txt_num);

        BindClick(gameObject, new string[] { "btn_close", "btn_add_gold", "btn_add_zuan","btn_charge" });
        UpdateCoin();
        LoadShop();
        IniUIData();

    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();

    }

    public override void IniUIData()
    {
        base.IniUIData();

        UiId = EUiId.ShopUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;
    }

    public void Toggle_Clieck(GameObject clcobject)
    {
        base.BtnClieck(clcobject);
        if (clcobject.GetComponent<Toggle>().isOn)
        {
            if (clcobject.name == "tg_shop")
            {
                LoadShop();
            }
            if (clcobject.name == "tg_charge")
            {
                // Clearing the rows before opening ChargeUI means a later return to the shop tab
                // rebuilds the list through LoadShop.
                GameTool.RemoveAllChild(itemdata.transform.parent.gameObject, "item_shop");
                UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
            }
        }
    }

    public void UpdateCoin()
    {
        txt_gold.text = Player.account_data.account_instance.account_current_coin.ToString();
        // The second counter shows diamonds and gold summed, so 30 diamonds and 5 gold display as
        // 35.
        txt_zuan.text = (Player.account_data.account_instance.account_current_diamond + Player.account_data.account_instance.account_current_gold).ToString();
    }

    public override void PushPara(object data)
    {
       
    }

    public void LoadShop()
    {
        GameTool.RemoveAllChild(itemdata.transform.parent.gameObject, "item_shop");
        // The list is built only when the content parent holds exactly one child after the removal
        // call, the template itself. Otherwise the method adds nothing.
        if (itemdata.transform.parent.childCount==1)
        {
            foreach (template_goodsx goods in Singleton<DataController>.Instance.list_good)
            {
                GameObject itemcopy = GameObject.Instantiate(itemdata);

                // Passing false keeps the clone's local position and scale instead of preserving
                // its world placement.
                itemcopy.transform.SetParent(itemdata.transform.parent, false);
                
                template_item t_item = Singleton<DataController>.Instance.list_item.Find(q => q.item_template_id == goods.item_template_id);
                // A clone whose item is not found is still activated below, keeping the template's
                // text and its unrenamed buy button.
                if (t_item != null)
                {
                    GameTool.FindTheChild(itemcopy, "txt_name").GetComponent<Text>().text = t_item.item_name;
                    GameObject btn_exchage = GameTool.FindTheChild(itemcopy, "btn_buy").gameObject;
                    // For goods id 105 the button becomes shop_105, which Role_Clieck splits back
                    // into shop and 105.
                    btn_exchage.name = "shop_" + goods.mall_goods_template_id;
                    UguiEventListener.Get(btn_exchage).onClick = Role_Clieck;
                    // money_type 3 hides the buy button, and the txt_guanzhu label is shown in its
                    // place.
                    btn_exchage.SetActive((goods.money_type==3? false:true));

                    if (goods.money_type == 3)
                    {
                        GameTool.FindTheChild(itemcopy, "txt_guanzhu").gameObject.SetActive(true);
                    }
                    string iconname = "coin";
                    // Only money_type 1 uses the coin icon; every other type, 3 included, gets the
                    // diamond icon.
                    if (goods.money_type!=1)
                    {
                        iconname = "diamond";
                    }
                    GameTool.FindTheChild(itemcopy, "image_icon").gameObject.GetComponent<Image>().sprite = UIManager.GetInstance().GetSprite(iconname);
                    GameTool.FindTheChild(btn_exchage, "txt_num").GetComponent<Text>().text = goods.goods_price.ToString();
                    // The icon is found through the item's icon id; if it is missing, the clone
                    // keeps the template's image.
                    template_icon t_icon = Singleton<DataController>.Instance.list_icon.Find(q => q.icon_template_id == t_item.item_icon_id);
                    if (t_icon != null)
                    {
                        GameTool.FindTheChild(itemcopy, "img_icon").GetComponent<Image>().sprite = UIManager.GetInstance().GetIcon(t_icon.icon_file_name);
                    }
                }
                itemcopy.SetActive(true);
            }
        }
     
    }

    public void Role_Clieck(GameObject clcobject)
    {
        var name_parts = clcobject.name.Split('_');
        // Names with more or fewer underscore parts are ignored. A two-part name such as btn_close
        // is also skipped, because its first part is not shop.
        if (name_parts.Length == 2)
        {
            if(name_parts[0]== "shop")
            {
                PostMessage(GameDefine.http_logic, "{type:\"get_shop_buy\",account_instance_id:" + Player.uid + ",mall_goods_template_id:" + name_parts[1] + "}");
            }    
        }
    }

    public override void Execute(OpCode eventCode, object message)
    {
        if (eventCode == OpCode.get_shop_buy)
        {
            CommObj<map_win> data = null;
            // If parsing fails or the code is not ok, nothing is shown and balances are left as
            // they were.
            if (CommTool.ReadObj<CommObj<map_win>>(message.ToString(), out data))
            {
                if(data.code == (int)Rsp_Code.ok)
                {
                    UIManager.GetInstance().UpdateMapWin(data.data);
                    ShowToast("购买成功");
                }
            }
        }
        if (eventCode == OpCode.coin_update)
        {
            UpdateCoin();
        }
    }

    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
        if (objclieck.name == "btn_close")
        {
            UIManager.GetInstance().RemoveUI(EUiId.ShopUI);
        }
        // Both add buttons and the charge button open the same ChargeUI, with no parameter.
        if (objclieck.name== "btn_add_gold" || objclieck.name == "btn_add_zuan")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI,null);
        }

        if (objclieck.name == "btn_charge")
        {
            UIManager.GetInstance().ShowUI(EUiId.ChargeUI, null);
        }
    }

}
