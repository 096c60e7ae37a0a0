using UnityEngine;

/// <summary>
/// A placed chunk. On Start it takes each of its objects from the pools, raised by _offset. The
/// objects live on their own after that and go back to their pools below the screen.
/// </summary>
public class Chunk : MonoBehaviour
{
    public float _offset;
    public ObjectJSONData[] objectData;

    void Start()
    {
        for (int i = 0; i < objectData.Length; i++)
        {
            SpawnObject(objectData[i]);
        }
    }

    private void SpawnObject(ObjectJSONData data)
    {
        EasyObjectPool pool = EasyObjectPool.instance;
        Vector3 pos = new Vector3(data.position.x, data.position.y + _offset, data.position.z);
        GameObject obj = null;

        switch (data.type)
        {
            case ObjectType.Coin:
                obj = pool.GetObjectFromPool(EasyObjectPool.PoolNames.COINS, pos);
                obj.GetComponent<CoinObject>().spineSkinType = data.collectable.spineSkinType;
                break;

            case ObjectType.Platform:
                obj = pool.GetObjectFromPool(EasyObjectPool.PoolNames.PLATFORM, pos);
                if (data.childType == ChildObjectType.Static_Enemy)
                {
                    SpawnStaticEnemy(obj.transform, data.staticEnemy);
                }
                break;

            case ObjectType.Breakable_Platform:
                obj = pool.GetObjectFromPool(EasyObjectPool.PoolNames.BREAKABLE_PLATFORM, pos);
                obj.GetComponent<PlatformBreakableObject>().Init(data.platform.sizeType);
                break;

            case ObjectType.Powerup:
                obj = pool.GetObjectFromPool(EasyObjectPool.PoolNames.POWERUP, pos);
                obj.GetComponent<PowerupObject>().Reset(data.powerup, 0, false, false);
                break;

            case ObjectType.Letter_Spawn:
                obj = SpawnLetterOrGem(pos);
                break;

            case ObjectType.Laser:
                obj = pool.GetObjectFromPool(EasyObjectPool.PoolNames.LASER, pos);
                obj.GetComponent<LaserObject>().Init(data.laser);
                break;

            case ObjectType.Enemy_Flying:
                obj = pool.GetObjectFromPool(EasyObjectPool.PoolNames.ENEMY, pos);
                break;

            default:
                Debug.LogWarning("Chunk " + name + ": no pool for object type " + data.type);
                break;
        }

        if (obj != null)
        {
            SetMovement(obj, data, pos);
        }
    }

    /// <summary>
    /// A letter while the daily word still needs one, else maybe a gem, else nothing.
    /// </summary>
    private GameObject SpawnLetterOrGem(Vector3 pos)
    {
        Dailys.DailyTaskManager manager = Dailys.DailyTaskManager.Manager;
        if (manager.ShouldSpawnLetter())
        {
            GameObject letter = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.LETTERS, pos);
            letter.GetComponentInChildren<SpriteRenderer>().sprite = SpritesMapObject.Instance.GetLetterSprite(manager.NextLetter);
            manager.SpawnedLetter();
            return letter;
        }

        if (Random.Range(0, 100) < GameConstants.CHUNK_GEM_CHANCE && manager.CanSpawnGem())
        {
            GameObject gem = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.GEMS, pos);
            manager.SpawnedGem();
            return gem;
        }
        return null;
    }

    /// <summary>
    /// The enemy rides on the platform as its child and does not move on its own.
    /// </summary>
    private void SpawnStaticEnemy(Transform platform, StaticEnemyJSON json)
    {
        GameObject enemy = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.ENEMY, platform.position);
        enemy.transform.parent = platform;
        enemy.transform.localPosition = json.position;
        // A missing scale reads 0: keep the prefab's size then.
        if (json.scale > 0)
        {
            enemy.transform.localScale = new Vector3(json.scale, json.scale, 1f);
        }

        Dynamic dynamic = enemy.GetComponent<Dynamic>();
        if (dynamic != null)
        {
            dynamic.enabled = false;
        }
    }

    /// <summary>
    /// Moving objects get their Dynamic set up and enabled. A Dynamic left from an earlier use of
    /// a pooled object, or carried by the prefab, is switched off when this one stands still.
    /// </summary>
    private void SetMovement(GameObject obj, ObjectJSONData data, Vector3 pos)
    {
        Dynamic dynamic = obj.GetComponent<Dynamic>();
        MapObject mapObject = obj.GetComponent<MapObject>();
        if (mapObject != null)
        {
            mapObject.MarkedAsDynamic = data.isDynamic;
        }

        if (!data.isDynamic)
        {
            if (dynamic != null)
            {
                dynamic.enabled = false;
            }
            return;
        }

        if (dynamic == null)
        {
            dynamic = obj.AddComponent<Dynamic>();
        }

        if (data.dynamicType == Dynamic.Type.Circular)
        {
            dynamic.InitCircular(data.circular, pos);
        }
        else
        {
            dynamic.InitLinear(data.linear, _offset, data.set.spawnPoint);
        }
        dynamic.enabled = true;
    }

    public void CleanUp()
    {
        Destroy(gameObject);
    }
}
