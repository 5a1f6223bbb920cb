/*
 * Drives the settings-screen buttons for game-center sign-in, loading a saved game and toggling
 * push notifications. The notification choice is a PlayerPrefs int (1 = on, and a missing key
 * counts as on). Pressing the toggle flips that value at once, while the label is set in Start
 * from the stored value and, outside the editor, later by the static registration events that
 * Start subscribes to and OnDestroy removes. The sign-in button either logs out or starts a login,
 * and UpdateLoadGameButtonState keeps the sign-in label and the load-game button in step with the
 * sign-in state.
 */
using UnityEngine;

public class AndroidButtonsManager : MonoBehaviour {
    private static AndroidButtonsManager instance = null;

    public static AndroidButtonsManager Instance {
        get {
            // Resolves the scene's component on first access; if none exists it returns null and
            // searches again on the next access.
            if (instance == null)
                instance = FindObjectOfType<AndroidButtonsManager>();
            return instance;
        }
    }

    public GameObject gameCenterButton;
    public GameObject loadGameButton;
    /// <summary>
    /// Cached in Start from loadGameButton; UpdateLoadGameButtonState dereferences it, so Start
    /// must have run first.
    /// </summary>
    private GuiAnim loadGameButtonGuiAnim;

    public exSpriteFont gameCenterButtonTxt;

    public exSpriteFont notificationButtonTxt;

    private PushNotificationsAndroid _pushNotificationsAndroid;
    /// <summary>
    /// Found with FindObjectOfType the first time it is needed, so the toggle on a device needs
    /// such a component somewhere in the scene.
    /// </summary>
    private PushNotificationsAndroid pushNotificationsAndroid {
        get {
            if (_pushNotificationsAndroid == null) {
                _pushNotificationsAndroid = FindObjectOfType<PushNotificationsAndroid>();
            }
            return _pushNotificationsAndroid;
        }
    }

    public void AndroidLoadGame() {
        if (Logger.DEBUG) {
            Debug.LogWarning("AndroidLoadGame: IsGameCenterSignedIn() = " + PluginsBinding.Instance.IsGameCenterSignedIn());
        }
        // In the editor the native load dialog is skipped after logging.
        if (Application.isEditor) {
            Debug.LogWarning("AndroidLoadGame()");
            return;
        }
        PluginsBinding.Instance.AndroidLoadGameWithGUI();
    }

    public void AndroidNotificationButton() {
        int isOnSetting = PlayerPrefs.GetInt("PushWooshOn", 1);

        // With no plugin in the editor, the stored flag and the label are flipped directly; for
        // example, stored 1 becomes 0 and the label reads off.
        if (Application.isEditor) {
            Debug.LogWarning("AndroidNotificationButton()");
            if (isOnSetting == 1) {
                notificationButtonTxt.text = "notifications\noff";
                PlayerPrefs.SetInt("PushWooshOn", 0);
            } else {
                notificationButtonTxt.text = "notifications\non";
                PlayerPrefs.SetInt("PushWooshOn", 1);
            }
            return;
        }

        // On a device only the stored flag changes here; the label follows when the plugin raises
        // its registered or unregistered event.
        if (isOnSetting == 1) {
            //changing to off
            pushNotificationsAndroid.unregisterForPushNotifications();
            PlayerPrefs.SetInt("PushWooshOn", 0);
        } else {
            //changing to on
            pushNotificationsAndroid.registerForPushNotifications();
            PlayerPrefs.SetInt("PushWooshOn", 1);
        }
    }

    private void Start() {
        loadGameButtonGuiAnim = loadGameButton.GetComponent<GuiAnim>();
        // These static event subscriptions are removed in OnDestroy.
        PushNotificationsAndroid.OnRegisteredForPushNotificationsEvent += this.SetNotificationButtonOnAndroidOn;
        PushNotificationsAndroid.OnUnRegisteredForPushNotificationsEvent += this.SetNotificationButtonOnAndroidOff;

        int isOnSetting = PlayerPrefs.GetInt("PushWooshOn", 1);
        if (isOnSetting == 1) {
            notificationButtonTxt.text = "notifications\non";
        } else {
            notificationButtonTxt.text = "notifications\noff";
        }

        // Begins in the signed-out layout, with the load button hidden and the label "sign in",
        // until FixButton or a sign-in reports otherwise.
        UpdateLoadGameButtonState(false);
    }

    private void OnDestroy() {
        PushNotificationsAndroid.OnRegisteredForPushNotificationsEvent -= this.SetNotificationButtonOnAndroidOn;
        PushNotificationsAndroid.OnUnRegisteredForPushNotificationsEvent -= this.SetNotificationButtonOnAndroidOff;
    }

    public void FixGCLogin() {
        // Invoke looks the method up by name, so renaming FixButton breaks this 0.3 s delayed
        // refresh without a compile error.
        Invoke("FixButton", 0.3f);
    }

    public void FixButton() {
        UpdateLoadGameButtonState(PluginManager.GameCenterIsSignedIn());
    }

    /// <summary>
    /// The token argument is not used; the signature only has to match the static event.
    /// </summary>
    private void SetNotificationButtonOnAndroidOn(string token) {
        if (Logger.DEBUG) {
            Debug.LogWarning("SetNotificationButtonOnAndroidOn, isRegisteredForPushNotifications = " + pushNotificationsAndroid.isRegisteredForPushNotifications);
        }
        notificationButtonTxt.text = "notifications\non";
    }

    private void SetNotificationButtonOnAndroidOff(string token) {
        if (Logger.DEBUG) {
            Debug.LogWarning("SetNotificationButtonOnAndroidOff, pushNotificationsAndroid.isRegisteredForPushNotifications = " + pushNotificationsAndroid.isRegisteredForPushNotifications);
        }
        notificationButtonTxt.text = "notifications\noff";
    }

    public void AndroidGameCenter() {
        // Logging out shows a confirmation popup and hides the load button. Otherwise a login
        // starts and the label reads "sign out" at once, before the login result is known.
        if (PluginManager.GameCenterIsSignedIn()) {
            PluginManager.Instance.GameCenterLogOut();
            PluginsBinding.Instance.ShowPopup("Google Play Game Services", "You have been successfully logged out.", "Ok");
            UpdateLoadGameButtonState(false);
        }
        else {
            PluginManager.Instance.GameCenterLogIn();
            gameCenterButtonTxt.text = "sign out";
        }
    }

    public void UpdateLoadGameButtonState(bool state) {
        // When signed in, disableOnHide is set so that hiding the animated button also deactivates
        // it, and the button is shown only while the settings board is current. When signed out,
        // the button is deactivated at once and disableOnHide is cleared.
        if (state) {//signed in
            gameCenterButtonTxt.text = "sign out";
            loadGameButtonGuiAnim.disableOnHide = true;
            if (GameScript.Instance.currentBoard == GameScript.Boards.settings) {
                loadGameButton.SetActive(true);
                loadGameButtonGuiAnim.Show();
            }
        } else {//not signed in
            gameCenterButtonTxt.text = "sign in";
            loadGameButton.SetActive(false);
            loadGameButtonGuiAnim.disableOnHide = false;
        }
    }
}
