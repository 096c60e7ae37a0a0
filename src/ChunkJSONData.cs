using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One object of a chunk file: its kind, its position inside the chunk and the data of its kind.
/// Only the fields of its own kind are read.
/// </summary>
[Serializable]
public class ObjectJSONData
{
    public ObjectType type;
    public Vector3 position;

    public PlatformJSON platform;
    public PowerupJSON powerup;
    public LaserJSON laser;
    public CollectableJSON collectable;
    public SetObjectJSON set;

    public ChildObjectType childType;
    public StaticEnemyJSON staticEnemy;

    /// <summary>
    /// When set, the object moves as dynamicType says, with the linear or circular data.
    /// </summary>
    public bool isDynamic;
    public Dynamic.Type dynamicType;
    public DynamicsLinearJSON linear;
    public DynamicsCircularJSON circular;
}

/// <summary>
/// A chunk file: its objects, which of them are lowest and highest, and the heights used to stack
/// it on the previous chunk.
/// </summary>
[Serializable]
public class ChunkJSONData
{
    public List<ObjectJSONData> objects;
    public int highestObjID;
    public int lowestObjID;
    /// <summary>
    /// Half the height of the lowest object.
    /// </summary>
    public float lowestObjBounds;
    /// <summary>
    /// The chunk's base, laid at the factory's current height. The lowest platform may hang below
    /// it, so a first chunk laid 22 above the ground is within the ground jump (about 21).
    /// </summary>
    public float minPoint;
    public float maxPoint;
    /// <summary>
    /// How far the player can jump from this chunk's top, which sets the gap to the next one.
    /// </summary>
    public float maxJump;

    public float Height()
    {
        return maxPoint - minPoint;
    }
}
