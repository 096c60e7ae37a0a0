using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Dailys
{
    /// <summary>
    /// The daily word: a word from DailyWords.json each day, its letters collected in order during
    /// runs, and the streak day's reward from DailyRewards.json when the last letter is found. The
    /// state is kept in DailyTaskData; the day's gem spawns in GamePrefs.
    /// </summary>
    public class DailyTaskManager
    {
        private static DailyTaskManager _manager;

        private List<string> _words;
        private List<Reward> _rewards;

        public static DailyTaskManager Manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new DailyTaskManager();
                    _manager.Load();
                }
                return _manager;
            }
        }

        public DateTime CurrentTime
        {
            get { return DateTime.Now; }
        }

        public TimeSpan TimeRemaining
        {
            get
            {
                CheckForNewWord();
                TimeSpan span = DailyTaskData.TimeOfReset - CurrentTime;
                return span > TimeSpan.Zero ? span : TimeSpan.Zero;
            }
        }

        public string CurrentWord
        {
            get
            {
                CheckForNewWord();
                return DailyTaskData.CurrentWord;
            }
        }

        public char NextLetter
        {
            get { return DailyTaskData.CurrentWord[DailyTaskData.CurrentLetterIndex]; }
        }

        /// <summary>
        /// No letter exists when the game starts, so a letter left wanted by the last session is
        /// wanted again.
        /// </summary>
        private void Load()
        {
            string wordsPath = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.DailyWords);
            _words = JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(wordsPath));
            string rewardsPath = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.DailtRwards);
            _rewards = JsonConvert.DeserializeObject<List<Reward>>(File.ReadAllText(rewardsPath));

            DailyTaskData.SpawningLetters = true;
            CheckForNewWord();
        }

        /// <summary>
        /// On first use, or once the reset time has passed, the next word of the list is set until
        /// the next midnight. The streak goes on when the previous word was completed on the day
        /// before (its reset was within the last day), else it starts again at day 1 today.
        /// </summary>
        public void CheckForNewWord()
        {
            string word = DailyTaskData.CurrentWord;
            DateTime now = CurrentTime;
            DateTime reset = DailyTaskData.TimeOfReset;

            if (!string.IsNullOrEmpty(word) && now < reset)
            {
                return;
            }

            bool completed = !string.IsNullOrEmpty(word) && DailyTaskData.CurrentLetterIndex >= word.Length;
            bool previousDay = now < reset.AddDays(1);

            int day = 1;
            DateTime startDate = now.Date;
            if (completed && previousDay)
            {
                startDate = DailyTaskData.GetDateOfStartingStreak();
                day = (now.Date - startDate.Date).Days + 1;
            }

            int next = (_words.IndexOf(word) + 1) % _words.Count;
            DailyTaskData.SaveDailyData(_words[next], day, 0, startDate);
            DailyTaskData.TimeOfReset = now.Date.AddDays(1);
            DailyTaskData.SpawningLetters = true;
        }

        public bool ShouldSpawnLetter()
        {
            CheckForNewWord();
            return DailyTaskData.CurrentLetterIndex < DailyTaskData.CurrentWord.Length && DailyTaskData.SpawningLetters;
        }

        /// <summary>
        /// One letter at a time: the next is wanted once this one is collected or lost.
        /// </summary>
        public void SpawnedLetter()
        {
            DailyTaskData.SpawningLetters = false;
        }

        public void DeletedLetter()
        {
            DailyTaskData.SpawningLetters = true;
        }

        public void CollectedLetter(float y)
        {
            string word = DailyTaskData.CurrentWord;
            if (DailyTaskData.CurrentLetterIndex >= word.Length)
            {
                return;
            }

            DailyTaskData.CurrentLetterIndex++;
            DailyTaskData.SpawningLetters = true;

            if (DailyTaskData.CurrentLetterIndex >= word.Length)
            {
                GiveReward();
                MissionTrackingVars.Complete_Daily_Task++;
            }

            PingNotification(Notification.NotificationType.DAILY_WORD);
        }

        /// <summary>
        /// The reward of the streak day; days past the list get its last reward.
        /// </summary>
        private void GiveReward()
        {
            int index = Mathf.Clamp(DailyTaskData.StreakCount - 1, 0, _rewards.Count - 1);
            Reward reward = _rewards[index];

            switch (reward.rewardType)
            {
                case Consumables.Currency.COINS:
                    GamePrefs.Coins += reward.amount;
                    break;
                case Consumables.Currency.GEMS:
                    GamePrefs.Gems += reward.amount;
                    break;
            }
            PlayerPrefs.Save();
        }

        public void CollectedGem(float y)
        {
            PingNotification(Notification.NotificationType.GEM_FOUND);
        }

        public bool CanSpawnGem()
        {
            CheckGemDay();
            return GamePrefs.DailyGemRewardCounter < GameConstants.MAX_GEMS_PER_DAY;
        }

        public void SpawnedGem()
        {
            CheckGemDay();
            GamePrefs.DailyGemRewardCounter++;
        }

        /// <summary>
        /// A gem lost off screen gives its spawn back to the day.
        /// </summary>
        public void DeletedGem()
        {
            GamePrefs.DailyGemRewardCounter = Mathf.Max(0, GamePrefs.DailyGemRewardCounter - 1);
        }

        /// <summary>
        /// The gem count starts again on a new day.
        /// </summary>
        private void CheckGemDay()
        {
            if (GamePrefs.DailyGemRewardStartTime.Date != CurrentTime.Date)
            {
                GamePrefs.DailyGemRewardStartTime = CurrentTime;
                GamePrefs.DailyGemRewardCounter = 0;
            }
        }

        private void PingNotification(Notification.NotificationType type)
        {
            Notification notification = Object.FindObjectOfType<Notification>();
            if (notification != null)
            {
                notification.PingNotification(type);
            }
        }
    }
}
