/*
 * Checks account names and passwords. Each check returns false with a message in error at the
 * first failed rule, or true with an empty error if every rule passes.
 */
using UnityEngine;

public class Until {
    public Until() {
    }
    public static bool CheckName(string username, out string error) {
        error = string.Empty;
        if (string.IsNullOrEmpty(username)) {
            error = "用户名不能为空";
            return false;
        }
        // Length is counted in UTF-16 chars: a 5-char name fails, 6 passes and 26 fails.
        if (username.Length < 6 || username.Length > 25) {
            error = "用户名由6-25字符组成";
            return false;
        }
        string str = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm0123456789";
        for (int i = 0; i < username.Length; i++) {
            // Each char is looked up in the set of ASCII letters and digits, so a space, an
            // underscore or any non-ASCII char fails.
            if (str.IndexOf(username.Substring(i, 1)) < 0) {
                error = "用户名不能包含中文或者特殊字符";
                return false;
            }
        }
        return true;
    }
    public static bool CheckPsw(string password, out string error) {
        error = string.Empty;
        if (string.IsNullOrEmpty(password)) {
            error = "密码不能为空";
            return false;
        }
        // Same rules as CheckName, except that the minimum length is 8.
        if (password.Length < 8 || password.Length > 25) {
            error = "密码由8-25字符组成";
            return false;
        }
        string str = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm0123456789";
        for (int i = 0; i < password.Length; i++) {
            if (str.IndexOf(password.Substring(i, 1)) < 0) {
                error = "密码不能包含中文或者特殊字符";
                return false;
            }
        }
        return true;
    }
}
