/*
 * Drives one popup panel whose variants are child objects in typeObjects, chosen by the integer
 * value of the Type enum. Callers pass either a variant, or a hero, which first fills the
 * download-game icons and title. ShowPopup then enables the matching child, sets the border size
 * and button text for that variant, hides icon ads, and plays the show animations with the dimmer.
 * The shared button's touch-up and any outside caller end in Hide, which fires OnHidePopup before
 * the hide animations.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public enum Type
    {
        defaultPopup = 0,
        downloadGame,
        coinShop,
        gameOver,
        settings
    }

    public exSpriteFont label;
    public exSpriteFont description;
    public exSpriteFont buttonTxt;
    public exSpriteFont gameNameTxt;

    public GameObject birdIcon;
    public GameObject spiderIcon;
    public GameObject turdzanIcon;

    /// <summary>
    /// Set true by ShowPopup and false by Hide; it follows those calls, not the progress of the
    /// animation.
    /// </summary>
    [HideInInspector]
    public bool show = false;

    public System.Action OnHidePopup;

    GuiAnim popupAnim;
    exSpriteBorder guiBoarder;

    public GameObject[] typeObjects;
    public GameObject buttonObject;
	
	void Start ()
	{
	    popupAnim = GetComponent<GuiAnim>();
	    guiBoarder = GetComponentInChildren<exSpriteBorder>();
	    // Every button release closes the popup whatever variant is showing, so OnHidePopup is the
	    // hook for any follow-up that depends on the variant.
	    buttonObject.GetComponent<ObserverCollider>().TouchUp += touch => Hide();

        for (int i = 0; i < typeObjects.Length; i++)
        {
            // Variants are stacked at the popup's origin, so enabling any one puts it in the same
            // place as the others.
            typeObjects[i].transform.localPosition = Vector3.zero; 
        }
	}

    public void ShowPopup(Player.Hero hero)
    {
        // A hero outside these three cases leaves the icons and title as the last call set them.
        switch (hero)
        {
            case Player.Hero.birdClimb:
                birdIcon.SetActive(true);
                turdzanIcon.SetActive(false);
                spiderIcon.SetActive(false);
                gameNameTxt.text = "bird climb";
                break;
            case Player.Hero.square:
                birdIcon.SetActive(false);
                turdzanIcon.SetActive(false);
                spiderIcon.SetActive(true);
                gameNameTxt.text = "squareland";
                break;
            case Player.Hero.turdzan:
                birdIcon.SetActive(false);
                turdzanIcon.SetActive(true);
                spiderIcon.SetActive(false);
                gameNameTxt.text = "turdzan";
                break;
        }

        ShowPopup(Type.downloadGame);
    }

    public void ShowPopup(Type type, string _label = null, string _description = null, string _buttonTxt = null)
    {
        Debug.Log("ShowPopup " + type);
        // Array order must follow the enum: for coinShop, (int)type is 2, so only typeObjects[2]
        // stays active.
        for (int i = 0; i < typeObjects.Length; i++)
        {
            if (i == (int)type)
                typeObjects[i].SetActive(true);
            else
                typeObjects[i].SetActive(false);
        }

        switch (type)
        {
            case Type.defaultPopup:
                guiBoarder.width = 860.0F;
                guiBoarder.height = 1300.0F;
                // This variant needs non-null _label and _description, since both are lowercased
                // here.
                label.text = _label.ToLower();
                description.text = _description.ToLower();
                buttonObject.SetActive(true);
                if (_buttonTxt == null)
                {
                    buttonTxt.text = "ok";
                }
                else
                {
                    buttonTxt.text = _buttonTxt.ToLower();
                }
                break;
            case Type.downloadGame:
                buttonObject.SetActive(true);
                buttonTxt.text = string.Empty;
                break;
            case Type.coinShop:
                buttonObject.SetActive(true);
                buttonTxt.text = "back";
                break;
            case Type.gameOver:
                // Game-over has no button, so its popup closes only through a direct Hide call.
                buttonObject.SetActive(false);
                break;
            case Type.settings:
                buttonObject.SetActive(true);
                buttonTxt.text = "back";
                break;
        }


        PluginsBinding.Instance.HideAllIconAds(0.2F);
        show = true;
        popupAnim.Show();
        DimmerAnim.Instance.Show();
    }

    public void UpdateDescription(string _description)
    {
        // Unlike ShowPopup, this sets the text as given, without lowercasing.
        description.text = _description;
    }

    public void Hide()
    {
        show = false;

        // The callback runs before the hide animations start, while the popup is still on screen.
        if (OnHidePopup != null)
            OnHidePopup();

        popupAnim.Hide();
        DimmerAnim.Instance.Hide(); 
    }
}
