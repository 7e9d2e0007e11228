/*
 * Settings for one tap mini-game, matching MiniGameView's fields: the tap target and time limit,
 * texts, bar colours, and consequences for exact or over-tapping.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MiniGameTapItem
{
    public int tapNumber;
    public float timeLimit;
    public string tapButtonDescription;
    public string explanationText;
    public string progressColor;
    public List<KeyValuePair<GameConsequenceType, float>> consequences;
    public string overTapExplanationText;
    public string overTapProgressColor;
    public List<KeyValuePair<GameConsequenceType, float>> overTapConsequences;
}
