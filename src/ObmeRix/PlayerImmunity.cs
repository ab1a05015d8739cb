/*
 * An empty behaviour type with no members of its own.
 */
using UnityEngine;

namespace ObmeRix
{
    public class PlayerImmunity : XBehaviour
    {
	}
}
