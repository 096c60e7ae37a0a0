using System;

/// <summary>
/// One character from CharacterData.json. EVENT characters are offered only between the event's
/// start and end dates (local time).
/// </summary>
[Serializable]
public class Character
{
    [Serializable]
    public class EventData
    {
        public DateTime startDate;
        public DateTime endDate;

        public bool IsEventActive
        {
            get
            {
                DateTime now = DateTime.Now;
                return now >= startDate && now < endDate;
            }
        }

        /// <summary>
        /// Zero once the event has ended.
        /// </summary>
        public TimeSpan TimeRemaining
        {
            get
            {
                TimeSpan span = endDate - DateTime.Now;
                return span > TimeSpan.Zero ? span : TimeSpan.Zero;
            }
        }
    }

    public CharacterList.Type id;
    public string name;
    public string desc;
    public CharacterList.BuyType buyType;
    public int cost;
    public int collectables;
    public bool hasIAP;
    public int iapID;
    public string menuSpineSkin;
    public EventData eventData = new EventData();
}
