namespace DRARITEC.Hint
{
    /// <summary>
    /// Hint data tied to an object, a slot and a follow-up hint found by its id.
    /// </summary>
    public class GameplayHintData : HintData
    {
        public string ObjectId;
        public string SlotId;
        public string SatisfactionHintId;
        
        public GameplayHintData SatisfactionHint;
    }
}
