namespace DRARITEC.Config
{
    public static class FloatMethodExtension
    {
        /// <summary>Проверят, метод отображения в воде, исходя из значений применимых в воде</summary>
        public static bool IsFloatInWater(this FloatMethod floatMethod)
        {
            // Both water variants count, whether or not the effect plays.
            return floatMethod == FloatMethod.FloatInWater || 
                floatMethod == FloatMethod.FloatInWaterWithoutEffect;
        }
    }
}
