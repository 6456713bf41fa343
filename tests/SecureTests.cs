/*
 * Checks that SecurePlayerPrefs stores each value type and reads it back. Values are encrypted by
 * default, or plain when the last argument is false. Deletion and the defaults for missing keys
 * are also covered. Raw PlayerPrefs reads compare the stored forms.
 */
using System.IO;
using Secure;
using UnityEngine;
using Xunit;

public class SecureTests : Host
{
    [Fact]
    public void StoresValuesEncryptedOrPlainAndReadsThemBack()
    {
        SecurePlayerPrefs.SetBool("bool", true);
        SecurePlayerPrefs.SetInt("int", 42);
        SecurePlayerPrefs.SetFloat("float", 1.5f);
        SecurePlayerPrefs.SetString("string", "hello");
        SecurePlayerPrefs.SetInt("plainInt", 7, false);
        SecurePlayerPrefs.SetString("plainString", "open", false);

        Assert.True(SecurePlayerPrefs.GetBool("bool"));
        Assert.Equal(42, SecurePlayerPrefs.GetInt("int"));
        Assert.Equal(1.5f, SecurePlayerPrefs.GetFloat("float"));
        Assert.Equal("hello", SecurePlayerPrefs.GetString("string"));
        Assert.Equal(7, SecurePlayerPrefs.GetInt("plainInt", false));
        Assert.Equal("open", SecurePlayerPrefs.GetString("plainString", false));
        // The raw stored text differs from the value, so the value was stored encrypted.
        Assert.NotEqual("hello", PlayerPrefs.GetString("string"));
        // With false, the raw text is the value itself.
        Assert.Equal("open", PlayerPrefs.GetString("plainString"));

        SecurePlayerPrefs.DeleteKey("int");
        Assert.False(SecurePlayerPrefs.HasKey("int"));
        SecurePlayerPrefs.DeleteAll();
        Assert.False(SecurePlayerPrefs.HasKey("string"));

        // A new start on a prefs file that holds values, whose first call is DeleteAll.
        SecurePlayerPrefs.SetInt("coins", 77);
        string earlier = PlayerPrefs.path;
        PlayerPrefs.path = earlier + ".next";
        // The prefs file holding coins moves to a new path, which then becomes the current prefs
        // path.
        File.Move(earlier, PlayerPrefs.path);
        SecurePlayerPrefs.DeleteAll();
        Assert.False(SecurePlayerPrefs.HasKey("coins"));
        // The file on disk is read, not only HasKey, so the key must be gone from the saved file
        // too.
        Assert.DoesNotContain("coins", File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void MissingKeysGiveTheDefaults()
    {
        // With no default given, missing keys give MinValue for numbers, an empty string, and
        // false.
        Assert.Equal(int.MinValue, SecurePlayerPrefs.GetInt("none"));
        Assert.Equal(float.MinValue, SecurePlayerPrefs.GetFloat("none"));
        Assert.Equal(string.Empty, SecurePlayerPrefs.GetString("none"));
        Assert.False(SecurePlayerPrefs.GetBool("none"));
        Assert.Equal(3, SecurePlayerPrefs.GetInt("none", 3));
        Assert.Equal(2.5f, SecurePlayerPrefs.GetFloat("none", 2.5f, false));
        Assert.Equal("x", SecurePlayerPrefs.GetString("none", "x"));
        Assert.True(SecurePlayerPrefs.GetBool("none", true, true));
    }
}
