// Rules that the game's jobs rest on, called in-process: input checks, the wire helpers, and the
// config tables' parsing.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BridaNo.Model;
using UnityStandIn;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// An empty expected message marks a name that passes. Five and twenty-six characters both fail
    /// the length rule, so the accepted range is 6 to 25, and an underscore counts as a special
    /// character.
    /// </summary>
    [Theory]
    [InlineData("", "用户名不能为空")]
    [InlineData("abc12", "用户名由6-25字符组成")]
    [InlineData("abcdefghijklmnopqrstuvwxyz", "用户名由6-25字符组成")]
    [InlineData("玩家abcdef", "用户名不能包含中文或者特殊字符")]
    [InlineData("abc_def1", "用户名不能包含中文或者特殊字符")]
    [InlineData("player01", "")]
    public void CheckName_rejects_bad_names_with_their_message(string name, string message)
    {
        string error;
        // CheckName returns true exactly when the test expects no message, and in that case it
        // leaves the error empty.
        Assert.Equal(message == "", Until.CheckName(name, out error));
        Assert.Equal(message, error);
    }

    /// <summary>
    /// Passwords follow the same pattern with a range of 8 to 25: seven and twenty-six characters
    /// both fail, and "!" is rejected as special.
    /// </summary>
    [Theory]
    [InlineData("", "密码不能为空")]
    [InlineData("abc1234", "密码由8-25字符组成")]
    [InlineData("abcdefghijklmnopqrstuvwxyz", "密码由8-25字符组成")]
    [InlineData("密码abcdefgh", "密码不能包含中文或者特殊字符")]
    [InlineData("abcd!efgh", "密码不能包含中文或者特殊字符")]
    [InlineData("pass1234", "")]
    public void CheckPsw_rejects_bad_passwords_with_their_message(string password, string message)
    {
        string error;
        Assert.Equal(message == "", Until.CheckPsw(password, out error));
        Assert.Equal(message, error);
    }

    [Fact]
    public void Encode_then_Decode_gives_the_text_back()
    {
        string text = "{type:\"login_game_main\",account_login_name:\"玩家01\"}";
        // Encode must change the text, and Decode must restore it exactly, Chinese characters
        // included.
        Assert.NotEqual(text, CommTool.Encode(text));
        Assert.Equal(text, CommTool.Decode(CommTool.Encode(text)));
    }

    [Fact]
    public void A_signed_model_checks_and_a_changed_field_fails()
    {
        Dictionary<string, object> model = new Dictionary<string, object> { ["type"] = "mail_get", ["account_instance_id"] = 10000001 };
        // The sign is stored in the same dictionary it was computed over, and CheckSign still
        // passes, so the sign entry does not count against itself.
        model["sign"] = CommTool.SetSign(model);
        Assert.True(CommTool.CheckSign(model));
        // Changing a signed field after signing makes the check fail.
        model["account_instance_id"] = 10000002;
        Assert.False(CommTool.CheckSign(model));
    }

    [Fact]
    public void ReadObj_on_bad_text_returns_false_and_on_a_reply_reads_it()
    {
        CommObj<int> obj;
        // Malformed text makes ReadObj return false instead of throwing.
        Assert.False(CommTool.ReadObj("{not json", out obj));
        Assert.True(CommTool.ReadObj("{\"code\":1,\"type\":\"enter_single_stage\",\"data\":7}", out obj));
        Assert.Equal(7, obj.data);
        CommObj<data_account_instance> account;
        // Unquoted keys are accepted, and a digit string with a leading zero stays a string.
        Assert.True(CommTool.ReadObj("{code:1,type:\"login_game_logic\",data:{account_instance_id:10000001,account_mobile_number:\"013812345678\"}}", out account));
        Assert.Equal("013812345678", account.data.account_mobile_number);
    }

    [Fact]
    public void A_table_drops_its_header_and_bad_rows_and_keeps_the_good_ones_in_order()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(data, "download/first/csv"));
        // The header row and the row with "x" in an integer column are dropped; rows 3 and 2 stay
        // in file order, not sorted by id.
        File.WriteAllText(Path.Combine(data, "download/first/csv/template_map.assetbundle"),
            "map_template_id,map_group_id,effect_group_id\n3,30,300\n1,x,100\n2,20,200\n");
        // The data path is static, so each table test sets its own before loading.
        Engine.PersistentDataPath = data;

        DataController tables = new DataController();
        tables.LoadAllCfg();

        Assert.Equal(new[] { 3, 2 }, tables.list_map.ConvertAll(m => m.map_template_id));
        Assert.Equal(20, tables.list_map[1].map_group_id);
    }

    [Fact]
    public void A_table_reads_its_decimals_and_dates_the_same_in_any_culture()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(data, "download/first/csv"));
        // These files have no header, yet their single row is still read, so the first line is not
        // skipped by position alone.
        File.WriteAllText(Path.Combine(data, "download/first/csv/template_role_model.assetbundle"), "1,model_role1,model_role1,0.5,1.25\n");
        File.WriteAllText(Path.Combine(data, "download/first/csv/template_activity.assetbundle"), "701,3001,a,3002,b,1,2026-03-04 05:06:07,100,0,701,1\n");
        Engine.PersistentDataPath = data;
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE uses a comma as the decimal separator, so reading "0.5" with the current
            // culture would go wrong.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            DataController tables = new DataController();
            tables.LoadAllCfg();
            Assert.Equal(0.5, tables.list_role_model[0].role_model_zoom_x);
            Assert.Equal(1.25, tables.list_role_model[0].role_model_zoom_y);

            // th-TH defaults to the Thai Buddhist calendar, under which the year 2026 would be
            // read differently.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            tables = new DataController();
            tables.LoadAllCfg();
            Assert.Equal(new System.DateTime(2026, 3, 4, 5, 6, 7), tables.list_activity[0].activity_start_date);
        }
        finally
        {
            // The culture is restored so that later tests on this thread are unaffected.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
