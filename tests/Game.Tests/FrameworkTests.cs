// The framework's public calls that no screen makes yet: the room file, screen sharing, music by a
// file name, the return stack, the screen roots, the icon loader, the event bus, the MD5 helpers
// and the message type, and the room socket's message types.
using System;
using System.Collections.Generic;
using System.IO;
using GameServerStandIn;
using UICore;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class FrameworkTests
{
    /// <summary>A screen under the normal root, named by its EUiId; Previous gives its previous screen.</summary>
    public class ReturnScreen : BaseUI
    {
        public static readonly Dictionary<EUiId, EUiId> Previous = new Dictionary<EUiId, EUiId>();

        /// <summary>
        /// Takes UiId from the object's name with the clone suffix cut, so "ShopUI(Clone)" gives
        /// EUiId.ShopUI; a name not in EUiId makes Enum.Parse throw, and a screen missing from
        /// Previous keeps the default beforeUiId that TryGetValue gives.
        /// </summary>
        public override void InitUIOnAwake()
        {
            base.InitUIOnAwake();
            UiId = (EUiId)Enum.Parse(typeof(EUiId), gameObject.name.Replace("(Clone)", ""));
            Previous.TryGetValue(UiId, out beforeUiId);
        }
    }

    /// <summary>
    /// Shared by every test in this class: the game starts once per process, and only its data
    /// folder changes between tests.
    /// </summary>
    private static UIManager manager;

    /// <summary>The game started in this process once, on a fresh data folder for each test.</summary>
    private static UIManager Game()
    {
        // Set ahead of the start check, so each test, the first included, works in a new data
        // folder.
        Engine.PersistentDataPath = Host.NewDataDir();
        if (manager == null)
        {
            Engine.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            GameDefine.ws_addr_chat = "ws://127.0.0.1:9/chat";
            new GameObject("GameStart").AddComponent<GameStart>();
            manager = UIManager.GetInstance();
        }
        Directory.CreateDirectory(Path.Combine(Engine.PersistentDataPath, "download/ui"));
        foreach (string id in new[] { "RankUI", "ShopUI", "SetUI" })
        {
            // RankUI, ShopUI and SetUI each get a bundle under a lower-case name, e.g.
            // download/ui/rankui.assetbundle, whose single line pairs the screen name with
            // ReturnScreen.
            File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "download/ui/" + id.ToLower() + ".assetbundle"), id + " [ReturnScreen]\n");
        }
        // The manager outlives each test, so screens and return entries left by an earlier test
        // are cleared here.
        manager.RemoveUIAll();
        manager.ClearStackReturnInfor();
        return manager;
    }

    private static bool Shown(EUiId id)
    {
        BaseUI ui = manager.GetBaseUI(id);
        return ui != null && ui.gameObject.activeSelf;
    }

    [Fact]
    public void Room_config_keeps_one_line_an_id_newest_first_and_reads_the_pairs()
    {
        UIManager m = Game();
        // A fresh data folder has no room.txt yet, so nothing is loaded.
        Assert.Null(m.LoadRoomConfig());
        m.SaveRoomConfig("3", "1|2,5");
        m.SaveRoomConfig("4", "7");
        // Saving id 3 again keeps a single line for it and puts it first, ahead of 4, which was
        // saved before it.
        m.SaveRoomConfig("3", "1|2,5");
        Assert.Equal(new[] { "3,1|2,5", "4,7" }, File.ReadAllLines(Path.Combine(Engine.PersistentDataPath, "room.txt")));
        Dictionary<int, Dictionary<int, int>> config = m.LoadRoomConfig();
        // "1|2,5" reads as comma-separated pairs: 1|2 maps 1 to 2, and a lone 5 maps 5 to itself.
        Assert.Equal(new Dictionary<int, int> { [1] = 2, [5] = 5 }, config[3]);
        Assert.Equal(new Dictionary<int, int> { [7] = 7 }, config[4]);
    }

    [Fact]
    public void A_screen_over_another_hides_it_and_ClickReturn_brings_it_back_or_follows_the_previous_id()
    {
        UIManager m = Game();
        m.ShowUI(EUiId.RankUI);
        m.ShowUI(EUiId.ShopUI);
        Assert.False(Shown(EUiId.RankUI));
        // Return goes back from ShopUI to RankUI, the screen that ShopUI hid.
        m.ClickReturn(null);
        Assert.True(Shown(EUiId.RankUI));
        Assert.False(Shown(EUiId.ShopUI));

        ReturnScreen.Previous[EUiId.SetUI] = EUiId.ShopUI;
        m.ShowUI(EUiId.SetUI);
        m.ClearStackReturnInfor();
        // With the return stack emptied, ClickReturn falls back on SetUI's previous id, which
        // Previous sets to ShopUI.
        m.ClickReturn(null);
        Assert.True(Shown(EUiId.ShopUI));
        Assert.False(Shown(EUiId.SetUI));

        m.ClearStackReturnInfor();
        // ShopUI has no previous id and the stack is empty, so return leaves it shown.
        m.ClickReturn(null);
        Assert.True(Shown(EUiId.ShopUI));

        // A screen whose prefab is missing is not shown and leaves the shown ones as they are.
        m.ShowUI(EUiId.MailUI);
        Assert.False(m.IsExistsUI(EUiId.MailUI));
        Assert.True(Shown(EUiId.ShopUI));
    }

    [Fact]
    public void LoadIconFromBundle_puts_the_bundles_sprite_on_the_image()
    {
        UIManager m = Game();
        // An empty file is enough here; the test checks only the sprite's name, after one frame
        // lets the load finish.
        File.WriteAllText(Path.Combine(Engine.PersistentDataPath, "icon_gold.assetbundle"), "");
        UnityEngine.UI.Image image = new GameObject("img").AddComponent<UnityEngine.UI.Image>();
        m.LoadIconFromBundle("icon_gold.assetbundle", "icon_gold", image);
        Engine.Frame();
        Assert.Equal("icon_gold", image.sprite.name);
    }

    [Fact]
    public void Shown_screens_can_be_hidden_shown_and_removed_together()
    {
        UIManager m = Game();
        m.ShowUI(EUiId.RankUI);
        m.SetRootVisible(false);
        Assert.False(Shown(EUiId.RankUI));
        m.SetRootVisible(true);
        Assert.True(Shown(EUiId.RankUI));
        Assert.True(m.IsExistsUI(EUiId.RankUI));
        GameObject rank = m.GetBaseUI(EUiId.RankUI).gameObject;

        m.RemoveUIAll();
        // Removal completes on the next frame; rank == null then relies on Unity's == overload,
        // which treats a destroyed object as null.
        Engine.Frame();
        Assert.False(m.IsExistsUI(EUiId.RankUI));
        Assert.True(rank == null);
    }

    [Fact]
    public void ShareImage_shares_a_new_screenshot_to_WeChat_or_Moments_and_reports_the_share_and_PlayBackMic_plays_a_clip_by_its_file_name()
    {
        GameServer server = Host.StartServer();
        try
        {
            using (Host host = new Host(server))
            {
                host.LogIn(server, "player01");
                // Per the asserts, share type 2 goes to WeChatMoments and 1 goes to WeChat; each
                // share is reported to the server as share_back with the account id and the type.
                host.Do("send UIManager ShareImage 2");
                host.Look();
                Assert.True(File.Exists(Path.Combine(host.DataDir, "Shot4Share.png")));
                Assert.Matches("ShareSDK share to WeChatMoments: .*Shot4Share.png", host.Log);
                Assert.Contains("share_back\",account_instance_id:" + server.FindAccount("player01") + ",share_type:\"2\"", host.Log);
                host.Do("send UIManager ShareImage 1");
                host.Look();
                Assert.Matches("ShareSDK share to WeChat: .*Shot4Share.png", host.Log);
                Assert.Contains("share_type:\"1\"", host.Log);

                // Music by a file name, or by none (the lobby's).
                host.Do("send UIManager PlayBackMic bgm2.mp3");
                Assert.Contains("plays bgm2", host.Look());
                host.Do("send UIManager PlayBackMic");
                Assert.Contains("plays bgm1", host.Look());
                Assert.DoesNotContain("NullReferenceException", host.Log);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>
    /// Counts the runs of Count; the EventCenter test sets it back to 0 before it starts.
    /// </summary>
    private static int calls;

    private static void Count()
    {
        calls++;
    }

    [Fact]
    public void EventCenter_runs_a_handler_once_for_each_time_it_was_added()
    {
        calls = 0;
        EventCenter.AddListener(EEventType.SellItem, Count);
        EventCenter.AddListener(EEventType.SellItem, Count);
        EventCenter.Broadcast(EEventType.SellItem);
        Assert.Equal(2, calls);
        // Adding Count twice made two entries; RemoveListener takes one away, so the next
        // broadcast adds 1 and calls goes from 2 to 3.
        EventCenter.RemoveListener(EEventType.SellItem, Count);
        EventCenter.Broadcast(EEventType.SellItem);
        Assert.Equal(3, calls);
        EventCenter.RemoveAllListener();
        // After RemoveAllListener nothing runs, so calls stays at 3.
        EventCenter.Broadcast(EEventType.SellItem);
        Assert.Equal(3, calls);
    }

    [Fact]
    public void The_MD5_helpers_hash_text_and_files_and_a_missing_file_has_none()
    {
        // This is the MD5 of "abc" in upper-case hex; a file written with "abc" must hash the
        // same, and a missing file gives null.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", EncryptUtil.Md5("abc"));
        string file = Path.Combine(Host.NewDataDir(), "a.txt");
        Assert.Null(EncryptUtil.GetFileMD5(file));
        File.WriteAllText(file, "abc");
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", EncryptUtil.GetFileMD5(file));
    }

    [Fact]
    public void GetCommand_reads_the_type_of_a_message()
    {
        // The keys are unquoted, so this is not strict JSON, and GetCommand still reads type from
        // it.
        Assert.Equal("mail_get", CommTool.GetCommand("{type:\"mail_get\",account_instance_id:10000001}"));
    }

    [Fact]
    public void The_room_socket_queues_a_message_of_a_known_type_and_drops_another()
    {
        UIManager m = Game();
        // The shared manager's queue may still hold messages from earlier tests.
        m.SocketMsgQueue.Clear();
        RoomManager.GetInstance().OnWebSocketUnityReceiveMessage("{type:\"room_news\",code:1}");
        // room_news is a type the room socket drops, so nothing is queued; heart, below, is kept
        // with OpCode.heart.
        Assert.Empty(m.SocketMsgQueue);
        RoomManager.GetInstance().OnWebSocketUnityReceiveMessage("{type:\"heart\",code:1}");
        Assert.Equal(BridaNo.Model.OpCode.heart, m.SocketMsgQueue.Dequeue().OpCode);
    }
}
