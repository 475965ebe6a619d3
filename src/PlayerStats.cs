/*
 * Keeps one player's figures for the current match and turns them into a rating; ClearStats resets
 * every counter, the card and the goal list.
 */
using System.Collections.Generic;

namespace Stats
{
    // A player's figures in the current match
    public class PlayerStats
    {
        public List<PositionInfo> goals = new List<PositionInfo>();
        public int goal;
        public int assist;
        public int shots;
        public int passes;
        public int tackles;
        public CardState card;

        public PlayerStats(BasePlayer player)
        {
        }

        public void ClearStats()
        {
            goals.Clear();
            goal = assist = shots = passes = tackles = 0;
            card = CardState.none;
        }

        // a rating 0-10 from what the player did
        public float score
        {
            get
            {
                // For example, 1 goal, 1 assist, 3 shots, 40 passes and 2 tackles give 6 + 1.2 +
                // 0.7 + 0.3 + 0.8 + 0.2 = 9.2. A yellow card takes off 0.5, and a red or
                // yellowToRed takes off 2.
                float s = 6f + goal * 1.2f + assist * 0.7f + shots * 0.1f + passes * 0.02f + tackles * 0.1f;
                if (card == CardState.yellow) s -= 0.5f;
                else if (card == CardState.red || card == CardState.yellowToRed) s -= 2f;
                // The rating is clamped to the range 1 to 10, so a big match caps at 10 and a poor
                // one with a red card stops at 1.
                return s > 10f ? 10f : (s < 1f ? 1f : s);
            }
        }

        public string scoreAsText
        {
            // Formats the score with one decimal place, so 9.2 shows as "9.2".
            get { return score.ToString("0.0"); }
        }
    }
}
