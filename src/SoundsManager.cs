public enum SoundsName 
{
    AlerteWaveStep_Events, AlienDeath_Battle, AlienShoot_Battle, AttackMinimap_UI, BarrackSelected_UI, Battle_Ambiance, BGM_Ambiance, BuildRoom_UI, ButtonOnClick_UI
    , CalmBetweenWaves_Ambiance, Defeat_Ambiance, Explosion_Battle, DestroyRoom_UI, EMPExplosion_Battle, GatherCrystallineSelected_UI, GatherScrapSelected_UI
    , RallyFlag_UI, SelectedUnit_UI, HealerHeal_Battle, HumainDeath_Battle, HumainShoot_Battle, MechaDeath_Battle, MinigunShoot_Battle
    , RobotShoot_Battle, TrapDeath_Battle, UpgradeSelected_UI, Victory_Ambiance, FlameThrowerLoop_Battle, MedicCenterSelected_UI
    , WorkshopSelected_UI, SkillsFluidLoop_UI, SkillsFluidEnd_UI, FactorySelected_UI, QuartersSelected_UI
    , OrderUnit1_UI, OrderUnit2_UI, OrderUnit3_UI, OrderUnit4_UI, OrderUnit5_UI, OrderUnit6_UI, OrderUnit7_UI, OrderUnit8_UI, WaveMakerError_UI, WaveMakerConfirm_UI,
    Typewritting_UI, DialogCharacter_UI,
    /// <summary>
    /// Count stays last so its value equals the number of sounds above it; add new sounds before
    /// it.
    /// </summary>
    Count //number of sounds MAX
}

/// <summary>
/// Values are set explicitly, so unlike the other enums they do not follow declaration order.
/// </summary>
public enum SoundsInstanceMax { Events = 2, UI = 3, Ambiance = 5, Battle = 10 } //the increment is intended
