using System;
using UnityEngine;

public class Shop : MonoBehaviour
{
    public ShopCharacter[] shopCharacters;
    public GameObject[] prices;
    exSpriteFont[] pricesTxt;
    GameObject[] pricesCoinIcon;

    /// <summary>
    /// Maps a shop slot index to the character id used for icons and the game.
    /// </summary>
    int[] shopCharactrsIdTable = { 1, 4, 2, 5, 10, 8, 9, 6, 7, 11, 0, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 };

    /// <summary>
    /// Prices by shop slot index; prices, shopCharacters and characters must not outnumber these
    /// entries or indexing throws.
    /// </summary>
    int[] charactersPrices = { 0, 20, 50, 100, 200, 300, 500, 1000, 2000, 3000, 5000, 10000, 10001, 10002, 10003, 10004, 10005, 10006, 10007, 10008, 10009, 10010 };

    public GameObject shopSceneParent;
    public GuiAnim[] shopObjects;

    public GameObject[] shopIconCharacterBody;
    public GameObject[] shopIconCharacterLegs;

    void Start()
    {
        // The shop scene parent is activated first so GetComponentsInChildren finds the GuiAnim
        // objects.
        shopSceneParent.gameObject.SetActive(true);

        shopObjects = shopSceneParent.transform.GetComponentsInChildren<GuiAnim>();

        pricesTxt = new exSpriteFont[prices.Length];
        pricesCoinIcon = new GameObject[prices.Length];
        for (int i = 0; i < prices.Length; i++)
        {
            pricesTxt[i] = prices[i].GetComponent<exSpriteFont>();
            pricesTxt[i].text = charactersPrices[i].ToString("N0");
            // Each price object's first child is its coin icon.
            pricesCoinIcon[i] = prices[i].transform.GetChild(0).gameObject;
        }
        UpdateShop();

        EnableCharacter(GameData.Instance.data.selectedIndex);
    }

    void GuiAnimShowHide(bool show)
    {
        for (int i = 0; i < shopObjects.Length; i++)
        {
            if (show)
                shopObjects[i].Show();
            else
                shopObjects[i].Hide();
        }
    }

    private void UpdateShop()
    {
        for (int i = 0; i < shopCharacters.Length; i++)
        {
            // Slot 11 always shows as unlocked whatever the save data holds.
            if (i == 11 || GameData.Instance.data.characters[i])
            {
                shopCharacters[i].SetState(true);
                pricesTxt[i].enabled = false;
                pricesCoinIcon[i].SetActive(false);
            }
            else
            {
                shopCharacters[i].SetState(false);
                pricesTxt[i].enabled = true;
                pricesCoinIcon[i].SetActive(true);
            }
        }
    }

    public void Show()
    {
        GuiAnimShowHide(true);
    }

    public void Hide()
    {
        GuiAnimShowHide(false);
    }

    bool debugBool = false;

    public void ChooseCharacter(int index)
    {
        int charcterId = shopCharactrsIdTable[index];
        // The slot mapped to id 12 shows a download popup on the first tap; only a later tap
        // selects it.
        if(charcterId==12)
        {
            if (debugBool)
            {
                EnableCharacter(index);
                GameScript.Instance.SwitchBoard(GameScript.Boards.mainMenu);
            }
            else
            {
                debugBool = true;
                GameScript.Instance.popup.ShowPopup(Popup.Type.downloadGame, null, null, null);
                return;
            }
        }
        else if (GameData.Instance.data.characters[index])
        {
            EnableCharacter(index);
            GameScript.Instance.SwitchBoard(GameScript.Boards.mainMenu);
        }
        else
        {
            // A failed buy returns without saving; a successful buy unlocks but does not select
            // the character.
            if (TryBuy(index))
                UpdateShop();
            else
                return;
        }
        GameData.Instance.Save();
    }

    void EnableCharacter(int index)
    {
        int charcterId = shopCharactrsIdTable[index];
        // Icon arrays are indexed by character id, not slot index; both arrays need the same
        // length.
        for (int i = 0; i < shopIconCharacterBody.Length; i++)
        {
            if (i == charcterId)
            {
                shopIconCharacterBody[i].SetActive(true);
                shopIconCharacterLegs[i].SetActive(true);
            }
            else
            {
                shopIconCharacterBody[i].SetActive(false);
                shopIconCharacterLegs[i].SetActive(false);
            }
        }
        GameData.Instance.data.selectedIndex = index;
        GameScript.Instance.currentCharacterId = charcterId;
    }

    bool TryBuy(int index)
    {
        // Exact coins are enough: with 50 coins a 50 price buys and leaves 0.
        if (charactersPrices[index] <= GameData.Instance.data.coins)
        {
            GameData.Instance.data.coins -= charactersPrices[index];
            GameData.Instance.data.characters[index] = true;
            GameData.Instance.Save();
            // Adding zero coins just refreshes the shown total.
            GameScript.Instance.AddCoin(0);
            return true;
        }
        else
        {
            MissingMoney(charactersPrices[index]);
            return false;
        }
    }

    /// <summary>
    /// The argument is the full price, not the shortfall: 1000 or less buys the small pack, more
    /// buys the big one.
    /// </summary>
    public void MissingMoney(int missingMoney)
    {
        if (missingMoney <= 1000)
            PluginsBinding.Instance.BuyProduct(ProductName.SmallCoinsPack);
        else
            PluginsBinding.Instance.BuyProduct(ProductName.BigCoinsPack);
    }

}
