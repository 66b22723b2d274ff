/*
 * Declares a one-method callback contract that delivers each event as three strings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace admob
{
    interface IAdmobListener
    {
        void onAdmobEvent(string adtype, string eventName, string paramString);
    }
}
