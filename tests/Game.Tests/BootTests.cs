// The game's start, through the host: boot to the login choice, a second start on the same data,
// and the login and register panels with their input checks.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BootTests
{
    // Nothing listens here: the boot and the input checks need no server.
    private const string NoServer = "127.0.0.1:9";

    [Fact]
    public void Boot_loads_the_bundles_then_offers_the_login_choice_without_music()
    {
        // This is the total that the loading message counts up to: every version.txt entry under
        // download/first/ except those under download/first/csv/.
        int bundles = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets/version.txt"))
            .Count(f => f.StartsWith("download/first/") && !f.StartsWith("download/first/csv/"));
        using (Host host = new Host(NoServer))
        {
            Stopwatch watch = Stopwatch.StartNew();
            bool counted = false;
            string screen = host.Look();
            // Polls the screen until btn_login_wx shows or 60 s pass; a boot that never gets there
            // fails on the asserts below.
            while (!screen.Contains("btn_login_wx") && watch.Elapsed.TotalSeconds < 60)
            {
                // The count before the total, on the way to it.
                Match count = Regex.Match(screen, "txt_loadmsg \"加载游戏资源 (\\d+)/" + bundles + "\"");
                // Only a count below the total marks progress: with 12 bundles, "3/12" sets
                // counted and "12/12" does not, and |= keeps it set once seen.
                counted |= count.Success && int.Parse(count.Groups[1].Value) < bundles;
                screen = host.Look();
            }
            Assert.True(counted, "no bundle count on the way");
            Assert.Contains("btn_login_pt [button]", screen);
            // No "plays" line on the screen means no music has started during the boot.
            Assert.DoesNotContain("plays", screen);
        }
    }

    [Fact]
    public void A_second_start_on_the_same_data_copies_nothing_and_reaches_the_login_choice()
    {
        string data = Host.NewDataDir();
        string table = Path.Combine(data, "download/first/csv/template_map.assetbundle");
        using (Host host = new Host(NoServer, data))
        {
            host.WaitFor("btn_login_wx");
        }
        // The first start copied this table into the fresh data folder; an unchanged write time
        // after the second start shows it was not copied again.
        System.DateTime copied = File.GetLastWriteTimeUtc(table);
        using (Host host = new Host(NoServer, data))
        {
            host.WaitFor("btn_login_wx");
        }
        Assert.Equal(copied, File.GetLastWriteTimeUtc(table));
    }

    [Fact]
    public void Login_panel_is_filled_from_the_config_and_register_panel_comes_and_goes()
    {
        string data = Host.NewDataDir();
        // Written before the start, so the login panel fills its fields from it.
        File.WriteAllText(Path.Combine(data, "config_player.txt"), "{\"username\":\"player01\",\"password\":\"pass1234\"}");
        using (Host host = new Host(NoServer, data))
        {
            host.WaitFor("btn_login_pt");
            host.Do("tap btn_login_pt");
            string screen = host.Look();
            Assert.Contains("Panel_Login/txt_account input \"player01\"", screen);
            Assert.Contains("Panel_Login/txt_password input \"pass1234\"", screen);
            host.Do("tap btn_reg");
            Assert.Contains("Panel_Register/btn_confirm", host.Look());
            // btn_cancel closes the register panel and leaves the login panel in place.
            host.Do("tap btn_cancel");
            screen = host.Look();
            Assert.Contains("Panel_Login/btn_login", screen);
            Assert.DoesNotContain("Panel_Register", screen);
        }
    }

    [Fact]
    public void Bad_input_shows_its_toast_and_a_tap_on_the_toast_closes_it()
    {
        using (Host host = new Host(NoServer))
        {
            host.WaitFor("btn_login_pt");
            // "abc" has three characters, fewer than the 6 to 25 that the toast names; the
            // register panel below runs the same check.
            host.Do("tap btn_login_pt", "type txt_account abc", "tap btn_login");
            Assert.Contains("txt_msg \"用户名由6-25字符组成\"", host.Look());
            host.Do("tap toast_bg");
            Assert.DoesNotContain("txt_msg", host.Look());
            host.Do("tap btn_reg", "type input_reg_account abc", "tap btn_confirm");
            Assert.Contains("txt_msg \"用户名由6-25字符组成\"", host.Look());
            // The account player01 now passes, so the check that fails is the confirmation:
            // pass4321 differs from pass1234.
            host.Do("tap bg", "type input_reg_account player01", "type txt_pwd pass1234", "type txt_cfpwd pass4321", "tap btn_confirm");
            Assert.Contains("txt_msg \"密码和确认密码不一样!\"", host.Look());
        }
    }
}
