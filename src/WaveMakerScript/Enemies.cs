/*
 * Declares three enums in WaveMakerScript: Mode switches between wave display and wave making,
 * while GroupBox and Data name kinds.
 */
using TMPro;
using UnityEngine;

namespace WaveMakerScript
{
    public enum Mode
    {
        WaveDisplay,
        WaveMaker
    }

    public enum GroupBox
    {
        Root,
        Wave,
        Split,
        Enemy,
        WaveDZ,
        SplitDZ,
        EnemyDZ
    }

    public enum Data
    {
        Number,
        Timer,
        Amount
    }
}
