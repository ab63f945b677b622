using UnityEngine;

namespace RENNOTIA.Debugging
{
    public class Debug
    {
        public static void Log(string message)
        {
            if (IsDebugBuild())
            {
                UnityEngine.Debug.Log(message);
            }
        }

        public static void LogCrashlytics(string message)
        {
            Fabric.Crashlytics.Crashlytics.Log(message);
        }

		public static void SetCrashlyticsKeyValue(string key, string value)
		{
			Fabric.Crashlytics.Crashlytics.SetKeyValue(key, value);
        }

        public static bool IsDebugBuild()
        {
            #if UNITY_EDITOR || IS_DEBUG || UAT_TEST_BUILD || IS_GMMERGE_BUILD || IS_QA_CLIENT_BUILD
            return true;
            #else
            return false;
            #endif
        }

        public static bool IsScreenshotMode()
        {
            #if IS_SCREENSHOT_MODE
                return true;
            #else
                return false;
            #endif
        }
    }

    /// RENNOTIA.Debugging.DebugObjectEnabler
    ///
    /// Attached to a game object that is meant for editor/debug builds only.
    /// In a non-debug build it destroys its own game object during the
    /// initial scene load, so debug-only objects cannot interfere with the game.
    public class DebugObjectEnabler : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] m_objects;

        private void Awake ()
        {
            for (int i = 0; i < m_objects.Length; i++)
            {
                #if IS_NON_DEBUG_BUILD
                    Destroy(transform.gameObject);
                #endif
            }
        }
    }
}
