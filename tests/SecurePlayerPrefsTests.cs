/*
 * Checks that secure prefs adopt a value already in plain PlayerPrefs on their first read and then
 * keep their own copy: a later plain write leaves the secure read unchanged, and a secure write
 * leaves the plain value alone.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SecurePlayerPrefsTests
    {
        [Fact]
        public void PlainValueIsTakenOverOnceAndThenKeptApart()
        {
            GameRun.Reset(GameRun.NewPrefsPath());
            PlayerPrefs.SetInt("HardCurrency", 75);
            PlayerPrefs.SetString("UnlockedCommandors", "old");

            Assert.Equal(75, SecurePlayerPrefs.GetInt("HardCurrency", 0));
            Assert.Equal("old", SecurePlayerPrefs.GetString("UnlockedCommandors", ""));

            PlayerPrefs.SetInt("HardCurrency", 5);
            SecurePlayerPrefs.SetString("UnlockedCommandors", "new");

            Assert.Equal(75, SecurePlayerPrefs.GetInt("HardCurrency", 0));
            Assert.Equal("old", PlayerPrefs.GetString("UnlockedCommandors", ""));
            // A key that was never set returns the default passed in.
            Assert.Equal(1.5f, SecurePlayerPrefs.GetFloat("RotateSensitivity", 1.5f));
        }
    }
}
