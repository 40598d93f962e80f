/*
 * Sells a randomly rolled chest reward. GetRandomItem first takes payment in gold or gems from the
 * saved game data, or none for the free option. It then rolls once for a crystal and, failing
 * that, rolls an equipment rank and a level from the weighted tables set in the inspector.
 * GetItemByRank picks from the equipment database entries of that rank that the saved character
 * class can wear. The result is returned as an ItemReward, whose fields are all null or zero when
 * payment fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class ChestReward : ScriptableObject
{
    [SerializeField] GameSetup.Price _price;
    [SerializeField] GameSetup.Price _price2;

    /// <summary>
    /// Entries are read by position, not by their Rank: entries 0 to 3 are treated as Standard,
    /// Rare, Epic and Mythic, and their chances are summed in that order. The array therefore needs
    /// at least four entries whenever an item roll happens.
    /// </summary>
    [SerializeField] RewardType[] _rewards;

    /// <summary>
    /// Weighted level table walked in array order with chances added up cumulatively; a roll past
    /// their total leaves the level at 0.
    /// </summary>
    [Space, SerializeField] RewardLevel[] _itemLevels;

    /// <summary>
    /// Probability that a paid chest yields a crystal instead of equipment, compared against a roll
    /// between 0 and 0.99.
    /// </summary>
    [Space, SerializeField, Range(0f, 1f)] float _crystalChance;

    public GameSetup.Price Price { get { return _price; } }
    public GameSetup.Price Price2 { get { return _price2; } }

    /// <summary>
    /// priceOption 1 charges Price2, 2 skips payment, and any other value charges Price. Payment is
    /// taken before rolling. The returned ItemReward is never null; a failed payment gives one with
    /// a null item, level 0 and a null crystal.
    /// </summary>
    public ItemReward GetRandomItem(int priceOption = 0)
    {
        // create the default reward object and levels
        Crystal rewardCrystal = null;
        EquipmentData rewardItem = null;
        int rewardLevelBase = 0;

        // check for currency availability
        GameSetup.Price price = Price;
        bool hasCurrency = false;
        if (priceOption == 1)
            price = Price2;
        else if (priceOption == 2)
        {
            Debug.Log("Chest is free!!!");
            // Marking the currency as already covered makes both charge branches below skip, so
            // the free chest deducts nothing even though price still holds Price.
            hasCurrency = true;
        }
        
        if (price.Currency == GameSetup.currency.Gold && SaveManager.Instance.GameData.Gold >= price.Cost && !hasCurrency)
        {
            hasCurrency = true;
            // Costs are deducted by adding a negative amount of the same currency; for example, a
            // 50 gold chest adds -50 gold.
            SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gold, -price.Cost));
        }
        else if (price.Currency == GameSetup.currency.Gem && SaveManager.Instance.GameData.Gems >= price.Cost && !hasCurrency)
        {
            hasCurrency = true;
            SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gem, -price.Cost));
        }
        else if (!hasCurrency)
        {
            Debug.Log("Nout enough currency. Need " + price.Cost + " " + price.Currency.ToString());
        }

        // Example of the rank roll: with chances 0.5, 0.3, 0.15 and 0.05, a roll of 0.7 fails the
        // 0.5 test but passes 0.8, giving Rare. If the chances sum to less than 1 and the roll
        // lands above the sum, no rank matches; the item stays null while a level is still rolled.
        if (hasCurrency)
        {
            // the chance in crystal reward
            float crystalRoll = Random.Range(0f, 0.99f);
            // The crystal roll happens first, and equipment is rolled only when it misses, so one
            // chest never gives both.
            if (crystalRoll < _crystalChance)
                // get a random crystal
                rewardCrystal = SaveManager.Instance.Database.Crystals[Random.Range(0, SaveManager.Instance.Database.Crystals.Length)];
            // else, get a random item
            if (rewardCrystal == null)
            {
                // roll the first dice to get a item rank
                float rewardChance = Random.Range(0f, 1f);
                // get by standard reward chance
                if (rewardChance < _rewards[0].Chance)
                    rewardItem = GetItemByRank(EquipmentData.rank.Standard);
                // get by rare reward chance
                else if (rewardChance < _rewards[0].Chance + _rewards[1].Chance)
                    rewardItem = GetItemByRank(EquipmentData.rank.Rare);
                // get by epic reward chance
                else if (rewardChance < _rewards[0].Chance + _rewards[1].Chance + _rewards[2].Chance)
                    rewardItem = GetItemByRank(EquipmentData.rank.Epic);
                // get by mythic reward chance
                else if (rewardChance <= _rewards[0].Chance + _rewards[1].Chance + _rewards[2].Chance + _rewards[3].Chance)
                    rewardItem = GetItemByRank(EquipmentData.rank.Mythic);

                // roll the second dice to get a max level option
                rewardChance = Random.Range(0f, 0.99f);
                // Running total of level chances: with entries of 0.6 and 0.4, a roll of 0.75
                // misses the first at 0.6 and hits the second at 1.0, so that entry's Level is
                // used.
                float lastChance = 0f;
                for (int i = 0; i < _itemLevels.Length; i++)
                {
                    RewardLevel itemLevel = _itemLevels[i];
                    lastChance += itemLevel.Chance;
                    if (rewardChance < lastChance)
                    {
                        rewardLevelBase = itemLevel.Level;
                        break;
                    }
                }
            }
        }

        Debug.Log("Item reward: " + (rewardItem != null ? rewardItem.Name : string.Empty) + ", Crystal reward: " + rewardCrystal);

        // send reward result to response
        ItemReward reward = new ItemReward(rewardItem, rewardLevelBase, rewardCrystal);

        // return the reward
        return reward;
    }

    /// <summary>
    /// Collects every database equipment of the given rank whose class mask contains all bits of
    /// the saved character class, then picks one uniformly from that list. Returns null when
    /// nothing qualifies.
    /// </summary>
    EquipmentData GetItemByRank(EquipmentData.rank rank)
    {
        Debug.Log("Getting items by rank: " + rank);

        EquipmentData equipment = null;
        List<EquipmentData> items = new List<EquipmentData>();

        // get by the same rank
        for (int i = 0; i < GameManager.Instance.GameSetup.Database.Equipments.Length; i++)
        {
            // get the equipment
            EquipmentData e = GameManager.Instance.GameSetup.Database.Equipments[i];
            // check if equipment rank corresponds with the rank asked
            if (e.Rank == rank && (e.Class & SaveManager.Instance.GameData.Class) == SaveManager.Instance.GameData.Class)
            {
                // add the equipment to the list
                items.Add(e);


                // For Archer, Fighter and Mage characters a qualifying weapon is added a second
                // time, so each weapon carries twice the weight of other equipment in the pick
                // below. For example, two weapons and one armour piece give a weapon a 4 in 5
                // chance.
                if (
                    SaveManager.Instance.GameData.Class == GameSetup.characterClass.Archer ||
                SaveManager.Instance.GameData.Class == GameSetup.characterClass.Fighter ||
                SaveManager.Instance.GameData.Class == GameSetup.characterClass.Mage)
                {
                    if (e.Type == EquipmentData.type.Weapon)
                        items.Add(e);
                }


            }
        }

        // get random equipment
        if (items.Count > 0)
        {
            // The integer overload of Random.Range excludes the upper bound, so the index stays
            // inside the list.
            int index = Random.Range(0, items.Count);
            equipment = items[index];
        }


        // return the equipment
        return equipment;
    }

    #region Classes

    /// <summary>
    /// Weight of one rank in the item roll; GetRandomItem reads only Chance.
    /// </summary>
    [System.Serializable]
    public class RewardType 
    {
        [SerializeField] EquipmentData.rank _rank;
        public EquipmentData.rank Rank 
        {
            get
            {
                return _rank;
            }
        }

        [SerializeField, MinMaxRange(0f, 1f)] float _chance;
        public float Chance 
        {
            get
            {
                return _chance;
            }
        }
    }

    [System.Serializable]
    public class RewardLevel 
    {
        [SerializeField, Tooltip("Levels Above Player")] int _level;
        public int Level 
        {
            get
            {
                return _level;
            }
        }

        [SerializeField, MinMaxRange(0f, 1f)] float _chance;
        public float Chance 
        {
            get
            {
                return _chance;
            }
        }
    }

    /// <summary>
    /// Result of a chest roll: either an item with its level, or a crystal, or neither when payment
    /// failed or no rank or equipment matched. Level is 0 when no level entry was hit.
    /// </summary>
    public class ItemReward
    {
        private EquipmentData _item;
        public ItemReward(EquipmentData equipment, int level, Crystal crystal)
        {
            _item = equipment;
            _level = level;
            _crystal = crystal;
        }
        public EquipmentData Item
        {
            get
            {
                return _item;
            }
        }

        private int _level;
        public int Level
        {
            get
            {
                return _level;
            }
        }

        private Crystal _crystal;
        public Crystal Crystal
        {
            get
            {
                return _crystal;
            }
        }
    }

    #endregion
}
