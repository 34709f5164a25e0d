/*
 * Plain data: an array of limb records, each holding an ID and a folder string.
 */
using UnityEngine;

public class ENTITY
{
    public SerialisableLimbBehaviour[] limbs;
}
public class SerialisableLimbBehaviour
{
    public int ID;
    public string AssociatedSpritesFolder;
}
