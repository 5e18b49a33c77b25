/*
 * An empty behaviour; cells register instances of it as standing on them.
 */
using UnityEngine;

public class Villager : MonoBehaviour
{
}
