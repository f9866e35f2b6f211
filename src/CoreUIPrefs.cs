/*
 * Keeps one welcome-screen flag in memory. Init loads it from PlayerPrefsX with a default of
 * false, and the setter writes it back only when the value actually changes. Until Init runs, the
 * getter returns false.
 */
using UnityEngine;

public class CoreUIPrefs
{
    // - locals -

    private static bool _dontShowWelcomeScreenByUser;

    // - accessors -

    public static bool dontShowWelcomeScreenByUser
    {
        set
        {
            if (_dontShowWelcomeScreenByUser != value)
            {
                _dontShowWelcomeScreenByUser = value;

                PlayerPrefsX.SetBool("CoreUIPrefs_dontShowWelcomeScreenByUser", _dontShowWelcomeScreenByUser);
            }
        }

        get { return _dontShowWelcomeScreenByUser; }
    }


    // - functions -

    public static void Init()
    {
        _dontShowWelcomeScreenByUser = PlayerPrefsX.GetBool("CoreUIPrefs_dontShowWelcomeScreenByUser", false);
    }

}
