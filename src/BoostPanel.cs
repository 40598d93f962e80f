using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boost offer UIManager opens, with time stopped, at the start of a story fight. Each of
/// GameSetup.BoostOptions costs its Price and raises the player's life by its BoostAmount as a
/// fraction (0.2 = +20 %). Buying one or closing the panel lets time run again.
/// </summary>
public class BoostPanel : MonoBehaviour
{
    [SerializeField] private Text[] _amountTexts = new Text[0];
    [SerializeField] private Text[] _priceTexts = new Text[0];
    // The player's health bar: UIManager sets its range when the fight begins, before a boost is bought.
    [SerializeField] private Slider _playerHealthBar;

    private void OnEnable()
    {
        GameSetup.BoostOption[] options = GameManager.Instance.GameSetup.BoostOptions;
        for (int i = 0; i < options.Length; i++)
        {
            if (i < _amountTexts.Length && _amountTexts[i])
            {
                _amountTexts[i].text = "+" + Mathf.RoundToInt(options[i].BoostAmount * 100f) + "%";
            }

            if (i < _priceTexts.Length && _priceTexts[i])
            {
                _priceTexts[i].text = options[i].Price.Cost + " " + options[i].Price.Currency;
            }
        }
    }

    /// <summary>
    /// Button: buys boost option index if the player can pay for it, then closes the panel.
    /// </summary>
    public void Buy(int option)
    {
        GameSetup.BoostOption boost = GameManager.Instance.GameSetup.BoostOptions[option];
        GameSetup.Price price = boost.Price;
        GameData gameData = SaveManager.Instance.GameData;
        int balance = price.Currency == GameSetup.currency.Gold ? gameData.Gold : gameData.Gems;
        if (balance < price.Cost)
        {
            Debug.Log("Not enough currency. Need " + price.Cost + " " + price.Currency);
            return;
        }

        SaveManager.Instance.AddCurrency(new GameSetup.Price(price.Currency, -price.Cost));
        SaveManager.Instance.Save(false);

        // Boosts are offered on story levels only, where the player is side 1.
        CharacterInfo player = UFE.GetPlayer(1);
        player.lifePoints = (int) (player.lifePoints + player.lifePoints * boost.BoostAmount);
        player.currentLifePoints = player.lifePoints;
        _playerHealthBar.maxValue = player.lifePoints;
        _playerHealthBar.value = player.currentLifePoints;

        Close();
    }

    /// <summary>
    /// Button: closes the offer and restores time.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1f;
    }
}
