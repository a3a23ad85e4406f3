/*
 * Base for components that swap a character's equipment mesh by id; each subclass implements
 * Replace.
 */
using UnityEngine;

public abstract class ReplaceEquipment : MonoBehaviour
{

    public abstract void Replace(int meshId);
}
