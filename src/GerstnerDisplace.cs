/*
 * Adds no members and reuses the keyword switching from Displace.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(WaterBase))]
public class GerstnerDisplace : Displace
{

}
