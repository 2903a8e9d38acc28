/*
 * Hint data that adds a hint type and an animated flag; the copy constructor copies both after the
 * base copy.
 */
namespace DRARITEC.Hint
{
    public class RandomHintData : HintData
    {
        public HintTypes HintType;
        public bool Animated;

        public RandomHintData()
        {
        }

        public RandomHintData(RandomHintData hintData) : base(hintData)
        {
            Animated = hintData.Animated;
            HintType = hintData.HintType;
        }
    }
}
