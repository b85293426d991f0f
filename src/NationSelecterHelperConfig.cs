/*
 * Empty configuration type with only a parameterless constructor.
 */
using UnityEngine;

public class NationSelecterHelperConfig  {

    public NationSelecterHelperConfig() { }
}
