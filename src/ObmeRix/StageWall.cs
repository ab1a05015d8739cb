/*
 * StageCollision subtype that adds no members or overrides.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class StageWall : StageCollision
    {

    }
} // ObmeRix
