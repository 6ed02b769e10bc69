/*
 * Shared numeric constants; the three ratios are all 1.0.
 */
namespace Utils
{
    public static class GlobalConstants
    {
        public const double TyreVelocityRatio = 1.0;
        public const double BodyRotationSpeedRatio = 1.0;
        public const double BodyTorqueRatio = 1.0;
        public const int FBLikeRewardAmount = 100;
    }
}
