/*
 * Maps sequence IDs and player heights to difficulty labels from inspector-set min/max ranges, for
 * the debug text in ChunkFactory.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace DifficultyDebug
{
    [System.Serializable]
    public class Zone
    {
        /// <summary>
        /// Both bounds are inclusive in the checks. For heights, a max of 0 means no upper limit.
        /// </summary>
        public int min;
        public int max;
    }

    [System.Serializable]
    public class Container
    {
        public Zone veryEasy;
        public Zone easy;
        public Zone easyMedium;
        public Zone medium;
        public Zone mediumHard;
        public Zone hard;
    }

    public class DifficultyZones : MonoBehaviour
    {
        public Container heights;
        public Container sequenceIDs;

        /// <summary>
        /// The ID is the title's digits joined, so "SQ12" gives 12. A title without digits gives
        /// 0.
        /// </summary>
        public void GetZoneForSequence(Sequence seq, out string idStr)
        {
            string idNum = Regex.Replace(seq.title, @"\D", string.Empty);
                
            // A digit string too long for an int also fails to parse and gives 0.
            int.TryParse(idNum, out int seqRealID);
            idStr = string.Empty;

            // Tutorial titles are labelled before any range check. veryEasy is never checked for
            // IDs.
            if(seq.title.Contains("SQTut"))
            {
                idStr = "VERY EASY :";
                return;
            }

            // The first matching range wins, so for overlapping ranges the earlier difficulty is
            // used.
            if (seqRealID >= sequenceIDs.easy.min && seqRealID <= sequenceIDs.easy.max)
            {
                idStr = "EASY";
            }
            else if(seqRealID >= sequenceIDs.easyMedium.min && seqRealID <= sequenceIDs.easyMedium.max)
            {
                idStr = "EASY MEDIUM";
            }
            else if (seqRealID >= sequenceIDs.medium.min && seqRealID <= sequenceIDs.medium.max)
            {
                idStr = "MEDIUM";
            }
            else if (seqRealID >= sequenceIDs.mediumHard.min && seqRealID <= sequenceIDs.mediumHard.max)
            {
                idStr = "MEDIUM HARD";
            }
            else if (seqRealID >= sequenceIDs.hard.min && seqRealID <= sequenceIDs.hard.max)
            {
                 idStr = "HARD";
            }
            else
            {
                idStr = "UNKNOW";
            }
        }

        public void GetZoneForHeight(int playerHeight, out string heightStr)
        {
            heightStr = string.Empty;

            // Each band is checked on its own, so overlapping bands join their labels. Example:
            // veryEasy 0–100 and easy min 50 with max 0 give " VERY EASY / EASY /" at height 60.
            if (heights.veryEasy.max == 0)
            {
                if (playerHeight >= heights.veryEasy.min)
                {
                    heightStr += " VERY EASY /";
                }
            }
            else if (playerHeight >= heights.veryEasy.min && playerHeight <= heights.veryEasy.max)
            {
                heightStr += " VERY EASY /";
            }

            if (heights.easy.max == 0)
            {
                if (playerHeight >= heights.easy.min)
                {
                    heightStr += " EASY /";
                }
            }
            else if(playerHeight >= heights.easy.min && playerHeight <= heights.easy.max)
            {
                heightStr += " EASY /";
            }

            if (heights.easyMedium.max == 0)
            {
                if (playerHeight >= heights.easyMedium.min)
                {
                    heightStr += " EASY MEDIUM /";
                }
            }
            else if (playerHeight >= heights.easyMedium.min && playerHeight <= heights.easyMedium.max)
            {
                heightStr += " EASY MEDIUM /";
            }

            if (heights.medium.max == 0)
            {
                if (playerHeight >= heights.medium.min)
                {
                    heightStr += " MEDIUM /";
                }
            }
            else if (playerHeight >= heights.medium.min && playerHeight <= heights.medium.max)
            {
                heightStr += " MEDIUM /";
            }

            if (heights.mediumHard.max == 0)
            {
                if (playerHeight >= heights.mediumHard.min)
                {
                    heightStr += " MEDIUM HARD /";
                }
            }
            else if (playerHeight >= heights.mediumHard.min && playerHeight <= heights.mediumHard.max)
            {
                heightStr += " MEDIUM HARD /";
            }

            if (heights.hard.max == 0)
            {
                if (playerHeight >= heights.hard.min)
                {
                    heightStr += " HARD";
                }
            }
            else if (playerHeight >= heights.hard.min && playerHeight <= heights.hard.max)
            {
                heightStr += " HARD";
            }

            // No matching band gives a placeholder, so the label is never empty.
            if (heightStr == string.Empty)
            {
                heightStr = " UNKNOW ";
            }
        }
    }
}
