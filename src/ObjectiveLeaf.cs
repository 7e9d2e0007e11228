/*
 * An objective step with a target value and the CEO points it awards.
 */
using System;

[Serializable]
public class ObjectiveLeaf : Objective
{
    public float value;
    public float ceoPoints;
}
