using System;
using UnityEngine;

/// <summary>
/// Character shop: a scroller of character slots; buy with coins, choose one for the next runs, the
/// random character, and cross-promo characters that point to another game.
/// </summary>
public class NewShop : MonoBehaviour
{
    /// <summary>
    /// Its items are the shopCharacters slots, then one more: the random character.
    /// </summary>
    public Scroller scroller;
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

    /// <summary>
    /// Each run plays a random unlocked character.
    /// </summary>
    const int randomCharacterId = (int)Player.Hero.RANDOM_HERO;

    /// <summary>
    /// Cross-promo slots from the CROSSPROMO_CHARACTER_i parameters: character id, store app id,
    /// and whether the character is offered.
    /// </summary>
    int[] crosspromoIds = { -1, -1, -1, -1, -1 };
    string[] crosspromoAppIds = new string[5];
    bool[] crosspromoEnabled = new bool[5];
    bool[] crosspromoPopupShown = new bool[5];

    bool initialized = false;

    void Start()
    {
        if (initialized)
            return;
        initialized = true;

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

        bool randomChosen = GameData.Instance.data.currentHero == Player.Hero.RANDOM_HERO;
        EnableCharacter(GameData.Instance.data.selectedIndex);
        if (randomChosen)
            EnableRandomCharacter();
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

        // Cross-promo slots carry no price: offered ones show as unlocked, the others as coming
        // soon.
        for (int i = 0; i < shopCharacters.Length; i++)
        {
            int promo = GetCrosspromoIndex(shopCharactrsIdTable[i]);
            if (promo < 0 || GameData.Instance.data.characters[i])
                continue;
            if (crosspromoEnabled[promo])
                shopCharacters[i].SetState(true);
            else
                shopCharacters[i].SetComingSoon();
            pricesTxt[i].enabled = false;
            pricesCoinIcon[i].SetActive(false);
        }
    }

    public void Show()
    {
        GuiAnimShowHide(true);
        SetScrollerActive(true);
    }

    public void Hide()
    {
        GuiAnimShowHide(false);
        SetScrollerActive(false);
    }

    /// <summary>
    /// Off while the choose button is held, so pressing it does not drag the characters.
    /// </summary>
    public void SetScrollerActive(bool state)
    {
        scroller.enabled = state;
    }

    public void Left()
    {
        scroller.ScrollLeft();
    }

    public void Right()
    {
        scroller.ScrollRight();
    }

    /// <summary>
    /// Acts on the slot the scroller is moving to.
    /// </summary>
    public void Choose()
    {
        int index = scroller.GetTargetIndex();
        if (index >= shopCharacters.Length)
        {
            EnableRandomCharacter();
            GameScript.Instance.SwitchBoard(GameScript.Boards.mainMenu);
            GameData.Instance.Save();
            return;
        }

        int promo = GetCrosspromoIndex(shopCharactrsIdTable[index]);
        if (promo < 0 || GameData.Instance.data.characters[index])
        {
            ChooseCharacter(index);
        }
        else if (crosspromoEnabled[promo])
        {
            // As with id 12 in ChooseCharacter: the first choose shows the download popup, a later
            // one selects the character.
            if (crosspromoPopupShown[promo])
            {
                EnableCharacter(index);
                GameScript.Instance.SwitchBoard(GameScript.Boards.mainMenu);
                GameData.Instance.Save();
            }
            else
            {
                crosspromoPopupShown[promo] = true;
                ShowCrosspromoPopup(promo);
            }
        }
    }

    /// <summary>
    /// The popup's button opens the promoted game's store page.
    /// </summary>
    void ShowCrosspromoPopup(int promo)
    {
        Popup popup = GameScript.Instance.popup;
        string appId = crosspromoAppIds[promo];
        popup.OnHidePopup = () =>
        {
            popup.OnHidePopup = null;
            PluginsBinding.Instance.DisplayAppInStore(appId);
        };
        popup.ShowPopup((Player.Hero)crosspromoIds[promo]);
    }

    int GetCrosspromoIndex(int charcterId)
    {
        for (int i = 0; i < crosspromoIds.Length; i++)
        {
            if (crosspromoIds[i] == charcterId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// characterId and appId may be empty (unused slot); enabled is "true" or "false".
    /// </summary>
    public void InitCrosspromoCharacters(int index, string characterId, string appId, string enabled)
    {
        if (!int.TryParse(characterId, out crosspromoIds[index]))
            crosspromoIds[index] = -1;
        crosspromoAppIds[index] = appId;
        crosspromoEnabled[index] = enabled.ToUpper() == "TRUE";
    }

    /// <summary>
    /// Initialises the shop now if its Start has not run yet.
    /// </summary>
    public void CheckInitShop()
    {
        Start();
    }

    public void UpdateLockedCharactersInShop()
    {
        CheckInitShop();
        UpdateShop();
    }

    /// <summary>
    /// Takes a character id: true when its slot is bought or it is an offered cross-promo
    /// character. Ids with no slot are never unlocked.
    /// </summary>
    public bool IsCharacterOrSpecialCharacterUnlocked(int charcterId)
    {
        for (int i = 0; i < shopCharacters.Length; i++)
        {
            if (shopCharactrsIdTable[i] == charcterId)
            {
                int promo = GetCrosspromoIndex(charcterId);
                return GameData.Instance.data.characters[i] || (promo >= 0 && crosspromoEnabled[promo]);
            }
        }
        return false;
    }

    public void UnlockAllCharacters()
    {
        GameData.Instance.data.unlockedAllCharacters = true;
        for (int i = 0; i < shopCharacters.Length; i++)
        {
            GameData.Instance.data.characters[i] = true;
        }
        GameData.Instance.Save();
        UpdateLockedCharactersInShop();
    }

    bool birdClimbPopupShown = false;

    public void ChooseCharacter(int index)
    {
        int charcterId = shopCharactrsIdTable[index];
        // The bird climb slot shows a download popup on the first tap; only a later tap
        // selects it.
        if(charcterId==(int)Player.Hero.birdClimb)
        {
            if (birdClimbPopupShown)
            {
                EnableCharacter(index);
                GameScript.Instance.SwitchBoard(GameScript.Boards.mainMenu);
            }
            else
            {
                birdClimbPopupShown = true;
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
        ShowIcon(charcterId);
        GameData.Instance.data.selectedIndex = index;
        GameData.Instance.data.currentHero = (Player.Hero)charcterId;
        GameScript.Instance.currentCharacterId = charcterId;
    }

    void ShowIcon(int charcterId)
    {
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
    }

    /// <summary>
    /// Kept in the save as currentHero RANDOM_HERO; selectedIndex stays the last chosen slot.
    /// </summary>
    void EnableRandomCharacter()
    {
        ShowIcon(randomCharacterId);
        GameData.Instance.data.currentHero = Player.Hero.RANDOM_HERO;
        GameScript.Instance.currentCharacterId = randomCharacterId;
    }

    bool TryBuy(int index)
    {
        // Exact coins are enough: with 50 coins a 50 price buys and leaves 0.
        if (charactersPrices[index] <= GameData.Instance.data.coins)
        {
            GameData.Instance.data.coins -= charactersPrices[index];
            GameData.Instance.data.characters[index] = true;
            GameData.Instance.Save();
            EventManager.Instance.LogEventPurchaseCharacter(shopCharactrsIdTable[index], charactersPrices[index]);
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
