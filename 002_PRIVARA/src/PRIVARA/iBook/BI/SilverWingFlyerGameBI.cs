/*
 * Records BI data for Silver Wing Flyer games. Starting a game attaches a fresh set of counters to
 * the game's data, EventHappened raises one counter per reported event while the session check
 * passes, and stopping adds the score and exit mode.
 */
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI
{
    public class SilverWingFlyerGameBI : PRIVARAMiniGameBI
    {
        #region Private Fields
        private const string GAME_NAME = "SilverWingFlyer";
        /// <summary>
        /// Replaced with a zeroed instance on each new game, and EventHappened increments it.
        /// </summary>
        private GamePlayInformation _gamePlayInformation; 
        #endregion

        #region Overriden Methods
        public override void StartSession(string accessType, int readerId)
        {
            StartSession(GAME_NAME, accessType, readerId);
        }
        #endregion

        #region Public Methods
        public void StartNewGame()
        {
            // Counters are set up only when StartNewGameSession succeeds; otherwise the previous
            // game's counters stay in place.
            if (StartNewGameSession())
            {
                // Create a new gameplay data object for this game session
                _gamePlayInformation = new GamePlayInformation();
                CurrentGamePlayData.Add("GamePlayInformation", _gamePlayInformation);
            }
        }

        public void StopCurrentGame(int score, SilverWingFlyerExitMode exitMode)
        {
            if (StopCurrentGameSession())
            {
                CurrentGamePlayData.Add("Score", score);
                // The exit mode is stored as its enum member name text rather than its number.
                CurrentGamePlayData.Add("ExitMode", exitMode.ToString());
            }
        }

        public void EventHappened(SilverWingFlyerEvent eventType)
        {
            // When CheckGameSession returns false, the event is ignored and no counter changes.
            if (CheckGameSession())
            {
                // Each event type maps to exactly one counter. For example, three CoinCollected
                // events leave coins at 3, and a value with no case changes nothing.
                switch (eventType)
                {
                    case SilverWingFlyerEvent.CoinCollected:
                        _gamePlayInformation.coins++;
                        break;
                    case SilverWingFlyerEvent.ComboCollected:
                        _gamePlayInformation.combos++;
                        break;
                    case SilverWingFlyerEvent.ShieldPowerupCollected:
                        _gamePlayInformation.shieldPowerups++;
                        break;
                    case SilverWingFlyerEvent.HealthPowerupCollected:
                        _gamePlayInformation.healthPowerups++;
                        break;
                    case SilverWingFlyerEvent.SpecialPowerupCollected:
                        _gamePlayInformation.specialPowerups++;
                        break;
                    case SilverWingFlyerEvent.SpylingDestroyed:
                        _gamePlayInformation.syplingsDestroyed++;
                        break;
                    case SilverWingFlyerEvent.SpylingDamage:
                        _gamePlayInformation.spylingDamage++;
                        break;
                    case SilverWingFlyerEvent.ObstacleDamage:
                        _gamePlayInformation.obstacleDamage++;
                        break;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Plain counter bag whose fields all start at zero; EventHappened raises them.
    /// </summary>
    internal class GamePlayInformation
    {
        public int coins;
        public int combos;
        public int shieldPowerups;
        public int healthPowerups;
        public int specialPowerups;
        public int syplingsDestroyed;
        public int spylingDamage;
        public int obstacleDamage;
    }
}
