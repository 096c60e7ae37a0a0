/*
 * Scrolls and populates a vertical background from fixed-step camera movement. Each step it shifts
 * pooled sprite children by the camera's movement scaled by their z, returns those below a trigger
 * line to the pool, spawns a decorative item above the view once the camera passes a height,
 * rotates the themed zone by game distance, and chains pooled copies of the tiled background
 * upward. Start must run before FixedUpdate, because it caches camera limits and snapshots the
 * renderers that colour shifts act on. ResetForNewGame restores startup positions and colours.
 * Colour shifts lerp those renderers and the spawn colour, with nearer depth zones lightened more.
 */
using System.Collections;
using UnityEngine;

public class Background : MonoBehaviour
{
    /// <summary>
    /// The four z ranges that define depth bands; AdjustColorForZone and item placement both look
    /// them up.
    /// </summary>
    [Header("Zone Ranges")]
    public Paralax.MinMaxPoint zone0Range;
    public Paralax.MinMaxPoint zone1Range;
    public Paralax.MinMaxPoint zone2Range;
    public Paralax.MinMaxPoint zone3Range;

    public Transform tiledBackground;
    public Transform[] paralaxItemsAtStartup;

    public Shader defaultParalaxItemShader;
    public Material defaultParalaxItemMaterial;

    /// <summary>
    /// Min and max camera travel between one item spawn and the next.
    /// </summary>
    public Paralax.MinMaxPoint itemSpawnDistance;
    /// <summary>
    /// A streak longer than this many themed-zone spawns forces standard-zone spawns.
    /// </summary>
    public int maxSpawnsFromZoneInRow;
    /// <summary>
    /// The streak resets only when the count of standard-zone spawns goes above this value.
    /// </summary>
    public int bufferZoneHittingMaxZoneSpawn;

    [Header("Zones")]
    [Space(10)]
    public Paralax.ParalaxZone standardParalaxZone;
    public Paralax.ParalaxZone[] paralaxZones;

    //Tiled Background vars
    private const float kTileOverlapAmount = 0.05f;
    /// <summary>
    /// World height of one background tile, measured once in Start and used to place each new tile
    /// directly above the last.
    /// </summary>
    private float _tiledSpriteHeight;

    [Header("Spawn Data")]
    [Space(10)]
    public float smoothing = 1f;
    [Range(0, 100)]
    public int standardItemSpawnChance = 50;
    private int _currentParalaxZoneID = 0;
    /// <summary>
    /// Cumulative game distance at which the next themed-zone switch happens; SpawnLogicZone adds
    /// to it rather than resetting it.
    /// </summary>
    private int _distanceRequiredZoneSwitch = 0;
    /// <summary>
    /// Camera y at which the next item spawns; 0 lets the first item spawn at once.
    /// </summary>
    private float _nextItemSpawnPos = 0;
    /// <summary>
    /// Sign of the last free-placed item's x; the next item goes on the opposite side, and 0 means
    /// either side.
    /// </summary>
    private float _prevItemXPos = 0;
    /// <summary>
    /// Depth band of the last spawned item; an item drawn for the same band is skipped.
    /// </summary>
    private Z_OrderZone _prevZone = Z_OrderZone.ZONE_0;
    private int _spawnsFromZoneInRowCount = 0;
    private int _bufferZoneCount = 0;

    private Vector3 _tiledBGStartPos;
    private Vector3[] _paralaxItemsAtStartupPos;
    /// <summary>
    /// Zone indices not yet used in the current round; SpawnLogicZone removes entries and refills
    /// the list once it is empty.
    /// </summary>
    private System.Collections.Generic.List<int> _avaiableZoneIDs = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Tint applied to newly spawned items; LerpCol keeps updating it so spawns match an ongoing
    /// colour shift.
    /// </summary>
    private Color _spawnInColour = new Color(1, 1, 1);
    private Coroutine _colourShiftRoutine = null;
    private const float kColourShiftDuration = 1.0f;
    /// <summary>
    /// Renderers captured in Start: index 0 is the starting tile and the rest are pool objects
    /// available at that moment. Only these are recoloured by LerpCol.
    /// </summary>
    private SpriteRenderer[] _paralaxItems;

    public enum Z_OrderZone
    {
        ZONE_0,
        ZONE_1,
        ZONE_2,
        ZONE_3
    }

    //Camera Vars
    private Transform _transform;
    /// <summary>
    /// The main camera is read in Awake, so it must already exist when this component wakes.
    /// </summary>
    private Transform _camTransform;
    private float _orthagraphicSize;
    private float _prevCamPosY;
    private float _leftConstraint;
    private float _rightConstraint;
    /// <summary>
    /// How many units early a new tile is spawned, before the current tile's top edge reaches the
    /// top of the view.
    /// </summary>
    private const int kCamOffset = 5;

    private float _initalCamPosY = 0;

    private Transform _startingBGTile;
    private SpriteRenderer _startingBGTileSprite;

    private void Awake()
    {
        _camTransform = Camera.main.transform;
        _orthagraphicSize = Camera.main.orthographicSize;
    }

    // Use this for initialization
    void Start ()
    {
	    // Caches the tile size, the camera limits, and the startup positions that ResetForNewGame
	    // puts back. The pool's available stack is read here, so only objects idle at this point
	    // join the colour-shift array.
	    _transform = transform;
        _tiledSpriteHeight = Utility.GetObjectSizeInUnits(tiledBackground.gameObject).y;
        _startingBGTile = tiledBackground;
        _startingBGTileSprite = _startingBGTile.GetComponent<SpriteRenderer>();
        _tiledBGStartPos = _startingBGTile.position;

        CameraController camControls = Camera.main.GetComponent<CameraController>();
        _leftConstraint = camControls.LeftBoundry;
        _rightConstraint = camControls.RightBoundry;

        _paralaxItemsAtStartupPos = new Vector3[paralaxItemsAtStartup.Length];
        for (int i = 0; i < paralaxItemsAtStartup.Length; i++)
        {
            _paralaxItemsAtStartupPos[i] = paralaxItemsAtStartup[i].position;
        }

        System.Collections.Generic.Stack<PoolObject> paralaxPool = EasyObjectPool.instance.GetPool(EasyObjectPool.PoolNames.PARALAX_ITEM).availableObjStack;

        // One slot more than the pool count, so the starting tile fits at index 0.
        _paralaxItems = new SpriteRenderer[paralaxPool.Count + 1];
        _paralaxItems[0] = _startingBGTileSprite;

        int z = 1;
        foreach (PoolObject obj in paralaxPool)
        {
            _paralaxItems[z] = obj.GetComponent<SpriteRenderer>();
            z++;
        }

        Init();
	}

    private void Init()
    {
        // The first themed zone is random. The distance needed to leave it is drawn from that
        // zone's own length range.
        _currentParalaxZoneID = Random.Range(0, paralaxZones.Length);

        Paralax.MinMaxPoint length = paralaxZones[_currentParalaxZoneID].length;
        _distanceRequiredZoneSwitch = (int)Random.Range(length.min, length.max);

        _avaiableZoneIDs.Clear();
        for(int i = 0; i < paralaxZones.Length; i++)
        {
            _avaiableZoneIDs.Add(i);
        }
    }

    private void FixedUpdate()
    {
        // A previous camera y of 0 counts as unset. The current height becomes the baseline, so
        // the first step moves nothing.
        if(_prevCamPosY == 0)
        {
            _initalCamPosY = _camTransform.position.y;
            _prevCamPosY = _initalCamPosY;
        }

        // Parallax runs before the spawners, so items spawned this step are not shifted until the
        // next one. _prevCamPosY updates last, so each step sees exactly one step's camera
        // movement.
        ParalaxAndCleanup();
        SpawnLogicItem();
        SpawnLogicZone();
        BackgroundTiling();

        _prevCamPosY = _camTransform.position.y;
    }

    private void BackgroundTiling()
    {
        // Camera y at which the tile's top edge reaches the top of the view. Example: tile y 0,
        // height 20, orthographic size 5 gives 5, so a new tile spawns once the camera reaches 0.
        float currentPointY = tiledBackground.position.y + _tiledSpriteHeight * 0.5f - _orthagraphicSize;

        if (_camTransform.position.y >= currentPointY - kCamOffset)
        {
            float spawnPosY = tiledBackground.position.y + _tiledSpriteHeight;
            // The new tile sits one tile height up, lowered by kTileOverlapAmount so the two tiles
            // overlap slightly.
            Vector3 spawnPos = new Vector3(tiledBackground.position.x, spawnPosY - kTileOverlapAmount, tiledBackground.position.z);

            //spawn new tile
            tiledBackground = SpawnParalaxCopy(tiledBackground, spawnPos).transform;
        }
    }

    /// <summary>
    /// Takes a pooled object and copies the source's name, parent, scale, sprite, material and
    /// flip, so the copy looks like the source. It returns the object for the caller to track.
    /// </summary>
    private GameObject SpawnParalaxCopy(Transform source, Vector3 pos)
    {
        GameObject newBGTile = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.PARALAX_ITEM, pos, new Quaternion());
        SpriteRenderer nbTileSprite = newBGTile.GetComponent<SpriteRenderer>();
        SpriteRenderer sourceSpr = source.GetComponent<SpriteRenderer>();

        newBGTile.name = source.name;
        newBGTile.transform.parent = source.parent;
        newBGTile.transform.localScale = source.localScale;

        nbTileSprite.sprite = sourceSpr.sprite;
        nbTileSprite.sharedMaterial = sourceSpr.sharedMaterial;
        nbTileSprite.sharedMaterial.shader = sourceSpr.sharedMaterial.shader;
        // Alpha is forced to 1, whatever alpha the pooled renderer kept from an earlier use.
        nbTileSprite.color = new Color(nbTileSprite.color.r, nbTileSprite.color.g, nbTileSprite.color.b, 1);
        nbTileSprite.flipX = sourceSpr.flipX;
        return newBGTile;
    }

    private void SpawnLogicItem()
    {
        if(_camTransform.position.y >= _nextItemSpawnPos)
        {
            Paralax.ParalaxZone currentZone;
            // Uses the standard zone either by chance or when the themed streak has gone past its
            // limit. Example: max 3 and buffer 2 means the fifth pick in a themed streak is forced
            // to standard, and the third standard pick then clears both counters.
            if(Random.Range(0, 100) < standardItemSpawnChance || _spawnsFromZoneInRowCount > maxSpawnsFromZoneInRow)
            {
                _bufferZoneCount++;
                if(_bufferZoneCount > bufferZoneHittingMaxZoneSpawn)
                {
                    _bufferZoneCount = 0;
                    _spawnsFromZoneInRowCount = 0;
                }

                currentZone = standardParalaxZone;
            }
            else
            {
                _spawnsFromZoneInRowCount++;
                currentZone = paralaxZones[_currentParalaxZoneID];
            }

            Paralax.ParalaxingItem item = currentZone.CycledItem;
            Vector3 position = new Vector3();
            Vector2 scale = new Vector2();
            Quaternion rotation = new Quaternion();
            Sprite tex = null;

            if (item.textureVarients.ZoneList.Count == 0)
            {
                // An item with no depth-band variants cannot be placed, so spawning stops here
                // with an exception naming the zone and item.
                throw new System.ArgumentException("No avaible zones for [Zone: " + currentZone.name + " Item: " + item.name + "] " + "check texture varients");
            }

            Z_OrderZone currentZ_Zone = item.textureVarients.CycledZone;

            if(currentZ_Zone == _prevZone)
            {
                // The spawn is skipped when the band repeats. _nextItemSpawnPos stays as it was,
                // so the next fixed step tries again.
                return;
            }

            _prevZone = currentZ_Zone;
            Paralax.MinMaxPoint zoneRange = new Paralax.MinMaxPoint();

            switch (currentZ_Zone)
            {
                case Z_OrderZone.ZONE_0:
                    zoneRange = zone0Range;
                    tex = item.textureVarients.zone0Texture;
                    break;
                case Z_OrderZone.ZONE_1:
                    zoneRange = zone1Range;
                    tex = item.textureVarients.zone1Texture;
                    break;
                case Z_OrderZone.ZONE_2:
                    zoneRange = zone2Range;
                    tex = item.textureVarients.zone2Texture;
                    break;
                case Z_OrderZone.ZONE_3:
                    zoneRange = zone3Range;
                    tex = item.textureVarients.zone3Texture;
                    break;
                // An unknown band leaves an empty range and no sprite.
                default:
                    break;
            }

            position.z = Random.Range(zoneRange.min, zoneRange.max);
            float realPosZ = position.z;
            // Where the random z falls in the band, measured from its min and divided by the
            // range's Range. The scale then falls from item.scale.max as this fraction grows.
            float zonePercentage = (realPosZ - zoneRange.min) / zoneRange.Range;

            float scaleMod = item.scale.max - (item.scale.Range * zonePercentage);
            scale = new Vector3(scaleMod, scaleMod, 1);

            bool flip = false;

            if (item.isPreFlipped)
            {
                flip = true;
            }
            else
            {
                if (item.isFlipable)
                {
                    // A random 0 or 1 converted to a bool gives an even chance of flipping.
                    flip = System.Convert.ToBoolean(Random.Range(0, 2));
                }
            }

            float rotDegrees = Random.Range(item.rotation.min, item.rotation.max);

            if (flip)
            {
                // Negating the angle makes a flipped sprite lean the mirrored way.
                rotDegrees = rotDegrees * -1;
            }

            rotation = Quaternion.Euler(0, 0, rotDegrees);

            GameObject newItem = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.PARALAX_ITEM, Vector2.zero, new Quaternion());
            newItem.name = item.name;

            SpriteRenderer newItemRenderer = newItem.GetComponent<SpriteRenderer>();
            newItemRenderer.sprite = tex;
            newItemRenderer.flipX = flip;
            newItem.transform.localScale = scale;
            newItem.transform.rotation = rotation;
            newItemRenderer.sharedMaterial = (item.mat != null) ? item.mat : defaultParalaxItemMaterial;
            newItemRenderer.sharedMaterial.shader = (item.shader != null) ? item.shader : defaultParalaxItemShader;

            Color originalCol = newItemRenderer.color;

            float itemAlpha = item.alpha;
            // Item alpha is stored on a 0–255 scale, so 128 becomes about 0.5. The RGB comes from
            // the current spawn tint.
            newItemRenderer.color = new Color(_spawnInColour.r, _spawnInColour.g, _spawnInColour.b, (itemAlpha / 255.0f));
            newItemRenderer.color = AdjustColorForZone(newItemRenderer.color, position.z);

            newItem.transform.parent = _transform;

            for (int i = 0; i < item.children.Length; i++)
            {
                Paralax.ChildTexture child = item.children[i];

                // Pooled objects may already have child objects from earlier use. A new pooled
                // child is added only when there are fewer than this item needs.
                if (newItem.transform.childCount <= i)
                {
                    GameObject newChildTex = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.PARALAX_ITEM, Vector2.zero, new Quaternion());
                    newChildTex.transform.parent = newItem.transform; ;
                }

                Transform childTex = newItem.transform.GetChild(i);
                childTex.localPosition = new Vector3(child.localChildPos.x, child.localChildPos.y, 0f);
                childTex.localScale = new Vector3(1, 1, 1);
                childTex.rotation = new Quaternion();
                childTex.name = child.name;

                SpriteRenderer childTexSprite = childTex.GetComponent<SpriteRenderer>();
                childTexSprite.sprite = child.childTexture;

                // Child textures always use the default material and shader and keep the parent's
                // flip and depth shading.
                childTexSprite.sharedMaterial = defaultParalaxItemMaterial;
                childTexSprite.sharedMaterial.shader = defaultParalaxItemShader;
                childTexSprite.flipX = flip;
                childTexSprite.color = new Color(childTexSprite.color.r, childTexSprite.color.g, childTexSprite.color.b, 1);
                childTexSprite.color = AdjustColorForZone(childTexSprite.color, position.z);
            }

            //correct spawn position
            Vector2 isize = Utility.GetObjectSizeInUnits(newItem.gameObject);

            if (item.useMinMaxPosition)
            {
                if(item.positionX.min == item.positionX.max)
                {
                    position.x = item.positionX.min;
                }
                else
                {
                    position.x = Random.Range(item.positionX.min, item.positionX.max);
                }
            }
            else
            {
                float halfsize = isize.x * 0.5f;

                //previous item on the left, spawn on the right
                if (_prevItemXPos < 0)
                {
                    position.x = Random.Range(0, _rightConstraint - halfsize);
                }
                //previous item on the right, spawn on the left
                else if (_prevItemXPos > 0)
                {
                    position.x = Random.Range(_leftConstraint + halfsize, 0);
                }
                else
                {
                    position.x = Random.Range(_leftConstraint + halfsize, _rightConstraint - halfsize);
                }

                _prevItemXPos = position.x;
            }

            //correct spawn pos
            float halfDiagonal = Mathf.Abs(isize.x * Mathf.Sin(rotDegrees * Mathf.Deg2Rad)) + Mathf.Abs(isize.y * Mathf.Cos(rotDegrees * Mathf.Deg2Rad));

            position.y = _camTransform.position.y + _orthagraphicSize + halfDiagonal;
            newItem.transform.position = position;

            // The next spawn height is measured from this item's y, which is above the camera.
            _nextItemSpawnPos = position.y + Random.Range(itemSpawnDistance.min, itemSpawnDistance.max);
        }
    }

    private void SpawnLogicZone()
    {
        // At most one switch happens per step, even if the distance has passed several thresholds.
        if(GameController.DistanceInCurrentGame >= _distanceRequiredZoneSwitch)
        {
            // The current zone leaves the pool of choices, so zones do not repeat within a round.
            // After a refill, the zone just left can be picked again.
            _avaiableZoneIDs.RemoveAt(_avaiableZoneIDs.FindIndex(e => (e == _currentParalaxZoneID)));

            if(_avaiableZoneIDs.Count == 0)
            {
                for (int i = 0; i < paralaxZones.Length; i++ )
                {
                    _avaiableZoneIDs.Add(i);
                }
            }

            _currentParalaxZoneID = _avaiableZoneIDs[Random.Range(0, _avaiableZoneIDs.Count)];
            Paralax.MinMaxPoint length = paralaxZones[_currentParalaxZoneID].length;

            _distanceRequiredZoneSwitch += (int)Random.Range(length.min, length.max);
        }
    }

    //used for paralaxing and deleteing old paralax items
    private void ParalaxAndCleanup()
    {
        // Collects every SpriteRenderer below this transform, both items and their child textures.
        SpriteRenderer[] paralaxItems = _transform.GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < paralaxItems.Length; i++)
        {
            Transform item = paralaxItems[i].transform;

            // Child textures ride on their parent, so only objects whose parent has no
            // SpriteRenderer are moved.
            if (item.parent.GetComponent<SpriteRenderer>() != null)
            {
                continue;
            }

            // The camera's change in y times the item's z. Moving by this makes the item follow
            // the camera by fraction z: if the camera rises 2 and z is 0.3, the item rises 0.6.
            // With z 1 it stays still on screen.
            float move = (_prevCamPosY - _camTransform.position.y) * item.position.z;
            Vector3 currentPos = item.position;
            Vector3 newPos = new Vector3(currentPos.x, currentPos.y - move, currentPos.z);
            // smoothing is the part of this step's shift applied now; the default 1 applies all
            // of it.
            Vector3 lerpTarget = Vector3.Lerp(currentPos, newPos, smoothing);

            item.position = lerpTarget;

            // Items are only recycled while the player has control.
            if (PlayerController.ActiveControls)
            {
                float deletTriggerLocation = CameraController.GetBGDeleteTriggerLocation();

                if (item.position.y <= deletTriggerLocation)
                {
                    PoolObject ap = item.gameObject.GetComponent<PoolObject>();

                    if (ap != null)
                    {
                        //reparent all pool children back to us
                        PoolObject[] objs = ap.gameObject.GetComponentsInChildren<PoolObject>();
                        for (int z = 0; z < objs.Length; z++)
                        {
                            objs[z].transform.parent = _transform;
                        }

                        EasyObjectPool.instance.ReturnObjectToPool(item.gameObject);
                    }
                }
            }
        }
    }

    public void ResetForNewGame()
    {
        // Stops any running colour shift before colours are reset.
        if(_colourShiftRoutine != null)
        {
            StopCoroutine(_colourShiftRoutine);
        }

        _currentParalaxZoneID = 0;
        _distanceRequiredZoneSwitch = 0;
        _nextItemSpawnPos = 0;
        _prevItemXPos = 0;
        // The camera baseline goes back to the first recorded height, so the first step after the
        // reset does not move items by the size of the camera's jump.
        _prevCamPosY = _initalCamPosY;
        tiledBackground = _startingBGTile;
        _spawnInColour = Color.white;
        _startingBGTile.position = _tiledBGStartPos;

        for (int i = 0; i < paralaxItemsAtStartup.Length; i++)
        {
            paralaxItemsAtStartup[i].position = _paralaxItemsAtStartupPos[i];
        }

        Init();
        // Full white with t 1 is applied to every tracked renderer, active or not, so pooled
        // objects come back uncoloured.
        LerpCol(Color.white, Color.white, 1, false);
    }

    /// <summary>
    /// A new shift replaces any running one. The new one starts from the current spawn tint, so
    /// colours carry on smoothly.
    /// </summary>
    public void ColourShift(Color col, float duration)
    {
        if(_colourShiftRoutine != null)
        {
            StopCoroutine(_colourShiftRoutine);
        }

        _colourShiftRoutine = StartCoroutine(ColourShiftOverTime(col, duration));
    }

    /// <summary>
    /// Fades to col over kColourShiftDuration, holds until duration, then fades back to white.
    /// Example: duration 5 fades in over 0–1 s, holds until 5, fades out over 5–6, sets white until
    /// 7, then ends. Time does not advance while the game is paused.
    /// </summary>
    private IEnumerator ColourShiftOverTime (Color col, float duration)
    {
        float counter = 0;
        float elasped = 0;
        Color startCol = _spawnInColour;

        while (true)
        {
            if (!GameStatics.Game_Paused)
            {
                //in col
                if (counter <= kColourShiftDuration)
                {
                    elasped = counter / kColourShiftDuration;
                    LerpCol(startCol, col, elasped);
                }
                //out Col
                else if (counter > duration && counter <= duration + kColourShiftDuration * 2)
                {
                    elasped = (counter - duration) / kColourShiftDuration;
                    // Color.Lerp clamps t at 1, so from duration plus one second until the end
                    // each frame sets plain white.
                    LerpCol(col, Color.white, elasped);
                }
                //break
                else if (counter > duration + kColourShiftDuration * 2)
                {
                    break;
                }

                counter += Time.deltaTime;
            }

            yield return Yield.EndOfFrame;
        }
    }

    /// <summary>
    /// Recolours each tracked renderer and keeps its alpha. _spawnInColour ends up as the last
    /// value computed; only its RGB is used for spawns.
    /// </summary>
    private void LerpCol(Color startCol, Color targetCol, float elasped, bool onlySetActiveObjs = true)
    {
        foreach (SpriteRenderer spriteRender in _paralaxItems)
        {
            if (spriteRender.gameObject.activeInHierarchy || !onlySetActiveObjs)
            {
                _spawnInColour = Color.Lerp(new Color(startCol.r, startCol.g, startCol.b, spriteRender.color.a), new Color(targetCol.r, targetCol.g, targetCol.b, spriteRender.color.a), elasped);
                spriteRender.color = AdjustColorForZone(_spawnInColour, spriteRender.transform.position.z);
            }
        }
    }

    /// <summary>
    /// Lightens a colour by a fixed amount for the first band containing zPos: 0.45 down to 0.15
    /// from band 0 to 3. Example: 0.5 grey in band 0 becomes 0.95. A colour outside every band is
    /// returned unchanged.
    /// </summary>
    private Color AdjustColorForZone(Color col, float zPos)
    {
        float shadeAmount = 0;

        if (zone0Range.ContainsPoint(zPos))
        {
            shadeAmount = .45f;
        }
        else if (zone1Range.ContainsPoint(zPos))
        {
            shadeAmount = .35f;
        }
        else if (zone2Range.ContainsPoint(zPos))
        {
            shadeAmount = .25f;
        }
        else if (zone3Range.ContainsPoint(zPos))
        {
            shadeAmount = .15f;
        }
        else
        {
            return col;
        }

        col.r = Mathf.Clamp(col.r + shadeAmount, 0, 1);
        col.g = Mathf.Clamp(col.g + shadeAmount, 0, 1);
        col.b = Mathf.Clamp(col.b + shadeAmount, 0, 1);

        return col;
    }
}
