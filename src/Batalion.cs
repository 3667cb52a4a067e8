/*
 * Controls one battalion. Initialize builds its marker sprites and its troops. Update is called
 * with the gamepad state, a hardUpdate flag and the player list: it hides all markers, finds the
 * first living troop, refills formation slots left by dead troops and updates the troops. For the
 * controlled battalion in Planning, PlanMove steers a planned position and locks onto nearby
 * battalions until A opens the choice wheel. radiiWeel then sets the stance and switches
 * battleStage to Action, where ActionMove turns the formation and marches it to the marker.
 * Positions is filled from the Formation text before any troop exists and is shared by the
 * shadows, troopPos, ActionMove and every Troop.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Batalion : MonoBehaviour {

    public int player;
    /// <summary>
    /// One entry per member, created in InitializeTroops. The list index never changes, while posId
    /// (the formation slot) changes as dead troops free their slots.
    /// </summary>
    public List<Troop> troops = new List<Troop>();


    public int ID;
    /// <summary>
    /// Used in the marker name and as troop._batallion. Other battalions store it in _bat and use
    /// it as the index into this player's _Batalions list, so it has to match that list position.
    /// </summary>
    public int IDpos;

    public int ActionSpeed;
    /// <summary>
    /// Planned destination that the stick moves in PlanMove; the marker eases toward it in
    /// MarkerMove. In Initialize its y is used as the marker's starting y rotation.
    /// </summary>
    public Vector3 position;

    public Sprite spriteTroop;
    public GameObject mainBatalion;
    public Renderer _renderer;

    public ControllerReader GP_Read;

    /// <summary>
    /// MinDistance and MaxDistance clamp distance0 in PlanMove. MaxDistance also limits how far the
    /// planned point may get from the leading troop, and MinDistance is the camera size while the
    /// wheel is open.
    /// </summary>
    public float MinDistance;
    public float MaxDistance;

    public string Formation;

    public BattleStage battleStage;
    public bool nextPlayer;

    public bool _isDead;
    /// <summary>
    /// Index of the first living troop, recomputed at the top of every Update; it stays -1 when
    /// every troop is dead.
    /// </summary>
    public int _troopAlive;
    /// <summary>
    /// Number of living troops counted during the last Update.
    /// </summary>
    public int _troopsCount;

    /// <summary>
    /// Stance set by the wheel or by a lock; Update copies it into every living troop on each call.
    /// </summary>
    public BattleStance _battleStance = BattleStance.Move;

    public UnitType _unitType;
    public bool _aiming = false;
    public bool _defend = false;
    /// <summary>
    /// _lock is true while a lock is held, so the lock sound plays once per lock. _newLock turns
    /// true only after a PlanMove call that found no lock, so a self-lock found before any unlocked
    /// call plays no sound.
    /// </summary>
    bool _lock = false;
    bool _newLock = false;
    public bool _skip = false;

    List<GameObject> _troopShadowGO = new List<GameObject>();
    /// <summary>
    /// Formation slots (posIds) not held by a living troop, kept sorted so the lowest free slot is
    /// first.
    /// </summary>
    List<int> freeIndex = new List<int>();

    /// <summary>
    /// Filled by formationReader: row i holds [row, column] for formation number i, and a troop
    /// with posId p reads row p + 1. The same array object is given to every Troop.
    /// </summary>
    int[,] Positions = new int[128, 2];

    Color _color;

    Sprite troopShadow;
    GameObject shad;

    /// <summary>
    /// Facing in degrees from the planned position toward the leading troop, as returned by
    /// angleLength. The old value is kept when that angle is NaN.
    /// </summary>
    public float curDir = -90;
    /// <summary>
    /// curDir snapped to a multiple of 45 by troopPos; the pointer shows it while the wheel is
    /// closed.
    /// </summary>
    public int _prevDir = 0;

    /// <summary>
    /// Half the distance from the marker to troops[0]'s target, clamped in PlanMove; it only feeds
    /// the camera size.
    /// </summary>
    float distance0 = 1;

    float camSizeSpeed = 0.1f;
    float camPosSpeed = 0.1f;
    float camSizeGoal;
    Vector3 camPosGoal;

    GameObject _spriteRendererGO;

    Sprite _cursorLine;
    List<GameObject> _cursorLObjects = new List<GameObject>();
    List<GameObject> _cursorLObjectsShad = new List<GameObject>();

    TroopUpdate troopUpdate;

    //Etikkets in the world
    SpriteRenderer _worldEtikette;
    /// <summary>
    /// Opacity of the world label from 0 to 1, stepped by 0.2 per Update while Y is held or
    /// released.
    /// </summary>
    float _worldFade = 0;

    /// <summary>
    /// True when the last PlanMove found no battalion within 1.3 of the planned position.
    /// radiiWeel, MarkerMove and the MarkerInn animation read the lock through this flag.
    /// </summary>
    bool noLock = true;
    BattleStage _prevBattleStage;

    //basically a pointer to the lockedID
    string _lockedName;
    /// <summary>
    /// Position of the locked battalion's leading troop at lock time; MarkerMove pulls the marker
    /// toward it.
    /// </summary>
    Vector3 _lockPos;
    /// <summary>
    /// IDpos and player of the locked battalion, used in Update to index players_ and that player's
    /// _Batalions.
    /// </summary>
    int _bat, _batPlayer;

    /// <summary>
    /// Angle of the remembered stick direction from angleLength. A value strictly between -90 and
    /// 90 (stick to the right) selects the right half of the wheel.
    /// </summary>
    float _pointerDir;
    GameObject _pointer, _pointerShad;
    List<GameObject> _radialPoint = new List<GameObject>();
    GameObject _radial0, _radial1, _radial0Shad, _radial1Shad;
    /// <summary>
    /// True while the action wheel is open. A in PlanMove sets it; B or committing a choice clears
    /// it.
    /// </summary>
    bool choosing = false;
    GameObject filter;
    /// <summary>
    /// Set when A lands within 0.1 s of the planning deadline; the next radiiWeel call then commits
    /// Move without input.
    /// </summary>
    bool forcedChossing;

    /// <summary>
    /// Last stick axes seen outside the 0.1 dead zone, kept between radiiWeel calls.
    /// </summary>
    float prevX_, prevY_;

    /// <summary>
    /// Must run once before Update. Order matters here: formationReader fills Positions before
    /// InitializeTroops hands that array to each troop, and _unitType is set before the troops copy
    /// it.
    /// </summary>
    public void Initialize (int unitLenght, UnitType unitType_, int unitSpeed, GameObject marker_, Vector3 _position, ControllerReader Gp_Read, string formation, float minDist, float maxDist, GameObject IA, Color col, int id, int idPos, int _team, Sprite cursorLine, Sprite troopShadow_) {

        ActionSpeed = unitSpeed;

        _color = col;

        ID = id;
        IDpos = idPos;

        MaxDistance = maxDist;
        MinDistance = minDist;
        Formation = formation;

        player = _team;

        _cursorLine = cursorLine;
        troopShadow = troopShadow_;

        formationReader();

        _unitType = unitType_;

        GP_Read = Gp_Read;
        mainBatalion = (GameObject)Object.Instantiate(marker_);
        // Numbers are zero-padded to two digits, so team 1 with IDpos 3 gives battalion.T01.B03.
        // PlanMove and radiiWeel compare these names to tell this battalion from others, so each
        // one needs a distinct team and IDpos pair.
        mainBatalion.name = "battalion.T" + (_team < 10 ? "0" : "") + _team + ".B" + (IDpos < 10 ? "0" : "") + IDpos;

        position = _position;
        mainBatalion.transform.position = new Vector3(position.x, 1, position.z);

        _renderer = mainBatalion.GetComponent<Renderer>();
        _renderer.material.color = col;

        mainBatalion.GetComponent<Animator>().speed = 2;
        mainBatalion.transform.localScale = new Vector3(2, 2, 2);

        // position.y supplies the starting spin; Update adds 2 degrees to this angle on every
        // call.
        mainBatalion.transform.eulerAngles = new Vector3(90, position.y, 0);

        // The shadow is copied after the marker is set up, so it inherits scale, rotation and
        // animator speed. It sits lower and 0.02 back so it reads as a drop shadow.
        shad = (GameObject)Object.Instantiate(mainBatalion);
        shad.transform.position = new Vector3(mainBatalion.transform.position.x, -0.01f, mainBatalion.transform.position.z - 0.02f);
        shad.GetComponent<Renderer>().material.color = Color.Lerp(col, Color.black, 0.2f);
        shad.hideFlags = HideFlags.HideInHierarchy;
        shad.GetComponent<Animator>().speed = 2;

        _spriteRendererGO = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Art/Sprites and Textures/UI/Marker/CenterSymbol"));
        _spriteRendererGO.transform.position = mainBatalion.transform.position;
        _spriteRendererGO.transform.eulerAngles = new Vector3(90, 0, 0);
        _spriteRendererGO.transform.localScale = new Vector3(4, 4, 4);
        _spriteRendererGO.GetComponent<Renderer>().enabled = false;
        _spriteRendererGO.GetComponent<Animator>().speed = 1;

        _pointer = new GameObject("Pointer");
        _pointer.transform.position = mainBatalion.transform.position;
        _pointer.transform.eulerAngles = mainBatalion.transform.eulerAngles;
        _pointer.transform.localScale = new Vector3(2, 2, 2);

        SpriteRenderer _pointerSRender = _pointer.AddComponent<SpriteRenderer>();
        _pointerSRender.sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Direction");
        _pointerSRender.color = _color;
        _pointerSRender.enabled = false;

        _pointerShad = (GameObject)Object.Instantiate(_pointer);
        _pointerShad.name = "PointerShadow";
        _pointerShad.GetComponent<SpriteRenderer>().color = Color.Lerp(_color, Color.black, 0.2f);

        // The two wheel halves sit 0.15 to the left and right of the marker; _radial1 is mirrored
        // by negating its x scale.
        _radial0 = (GameObject)Object.Instantiate(_pointer);
        _radial0.name = "Radii0";
        _radial0.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Radial_half");
        _radial0.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.gray, Color.white, 0.5f);
        _radial0.transform.position = new Vector3(mainBatalion.transform.position.x - 0.15f, mainBatalion.transform.position.y, mainBatalion.transform.position.z);

        _radial1 = (GameObject)Object.Instantiate(_radial0);
        _radial1.name = "Radii1";
        _radial1.transform.position = new Vector3(mainBatalion.transform.position.x + 0.15f, mainBatalion.transform.position.y, mainBatalion.transform.position.z);
        _radial1.transform.localScale = new Vector3(-_radial1.transform.localScale.x, _radial1.transform.localScale.y, _radial1.transform.localScale.z);

        _radial0Shad = (GameObject)Object.Instantiate(_radial0);
        _radial0Shad.name = "Radii0Shad";
        _radial0Shad.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.black, Color.white, 0.6f);

        _radial1Shad = (GameObject)Object.Instantiate(_radial1);
        _radial1Shad.name = "Radii0Shad";
        _radial1Shad.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.black, Color.white, 0.6f);

        // Four wheel icons, indexed like actMode in radiiWeel: 0 Move, 1 Defensive, 2 the archer
        // attack (sets _aiming), 3 the troop attack.
        _radialPoint.Add((GameObject)Object.Instantiate(_radial0));
        _radialPoint.Add((GameObject)Object.Instantiate(_radial0));
        _radialPoint.Add((GameObject)Object.Instantiate(_radial0));
        _radialPoint.Add((GameObject)Object.Instantiate(_radial0));
        _radialPoint[0].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Arrow");
        _radialPoint[1].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Defensive0");
        _radialPoint[2].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Bowffensive0");
        _radialPoint[3].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/Marker/Offensive0");

        // A very large dimming sprite placed just under the marker, shown only while the wheel is
        // open.
        filter = new GameObject("Filter");
        filter.transform.position = new Vector3(0, mainBatalion.transform.position.y - 0.02f, 0);
        filter.transform.eulerAngles = new Vector3(90, 0, 0);
        filter.transform.localScale = new Vector3(9001, 9001, 9001);
        SpriteRenderer filterSRender = filter.AddComponent<SpriteRenderer>();
        filterSRender.enabled = false;
        filterSRender.sprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/globalFilter");
        filterSRender.color = Color.Lerp(Color.black, Color.clear, 0.6f);

        GameObject worldC = new GameObject("Etticet");
        worldC.transform.position = mainBatalion.transform.position;
        worldC.transform.eulerAngles = new Vector3(90, 0, 0);
        worldC.transform.localScale = new Vector3(4, 4, 4);

        _worldEtikette = worldC.AddComponent<SpriteRenderer>();
        Sprite _worldEtiketteSprite = new Sprite();
        // The label is picked by team 0 to 3 and by unit type. Any other team or type keeps the
        // blank Sprite created above.
        switch (player) {
            case 0:
                if (unitType_ == UnitType.Archer) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_red_bow");
                } if (unitType_ == UnitType.Soldier) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_red_sword");
                }
                break;
            case 1:
                if (unitType_ == UnitType.Archer) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_blue_bow");
                } if (unitType_ == UnitType.Soldier) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_blue_sword");
                }
                break;
            case 2:
                if (unitType_ == UnitType.Archer) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_purple_bow");
                } if (unitType_ == UnitType.Soldier) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_purple_sword");
                }
                break;
            case 3:
                if (unitType_ == UnitType.Archer) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_yellow_bow");
                } if (unitType_ == UnitType.Soldier) {
                    _worldEtiketteSprite = Resources.Load<Sprite>("Art/Sprites and Textures/UI/WorldView/Etikett_yellow_sword");
                }
                break;
        }
        _worldEtikette.sprite = _worldEtiketteSprite;

        //POSITION LINE
        for (int i = 0; i < 50; i++) {
            // Fifty segments cap the drawn path at about 32.7 units (0.2 plus 50 spacings of
            // 0.65). MarkerMove switches on a leading run of them, and Update switches them off
            // again on each call.
            GameObject cLO = new GameObject();
            SpriteRenderer _cursorLineRender = cLO.AddComponent<SpriteRenderer>();
            _cursorLineRender.sprite = _cursorLine;
            _cursorLineRender.enabled = false;
            _cursorLineRender.color = col;
            cLO.transform.eulerAngles = new Vector3(90, 0, 0);
            _cursorLObjects.Add(cLO);
            cLO.name = "MarkerLines";
            cLO.hideFlags = HideFlags.HideInHierarchy;

            _cursorLObjectsShad.Add((GameObject)Object.Instantiate(cLO));
            _cursorLObjectsShad[i].GetComponent<SpriteRenderer>().color = Color.Lerp(col, Color.black, 0.2f);
            _cursorLObjectsShad[i].hideFlags = HideFlags.HideInHierarchy;
        }

        // Troops are built last, once the formation table, unit type and colour are set.
        InitializeTroops(unitLenght, IA, col);
        InitializeDeligate();
    }

    /// <summary>
    /// Creates unitLenght troops at the battalion's position, each starting in the formation slot
    /// equal to its index, plus one hidden shadow sprite per troop. _troopShadowGO[i] belongs to
    /// troops[i], and Update depends on that pairing.
    /// </summary>
    void InitializeTroops(int unitLenght, GameObject IA, Color col) {

        for (int i = 0; i < unitLenght; i++) {

            Troop troop = new Troop();

            troop.worldPos = new Vector3(position.x, position.y, position.z);
            troop.Positions = Positions;
            troop.RotaionSpeed = 10;
            troop.TravleSpeed = 0.2f;
            troop.IA = IA;
            troop.id = i;
            troop.posId = i;
            troop.col = col;
            troop._team = player;
            troop._batallion = IDpos;
            troop._unitType = _unitType;
            troop._battleStance = _battleStance;
            troop._lockedName = _lockedName;
            troop.Initialize(i);

            GameObject shadGO = new GameObject();
            SpriteRenderer sRenSha = shadGO.AddComponent<SpriteRenderer>();
            shadGO.transform.eulerAngles = new Vector3(90, 0, 0);
            shadGO.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            sRenSha.sprite = troopShadow;
            sRenSha.color = col;
            sRenSha.enabled = false;
            _troopShadowGO.Add(shadGO);
            shadGO.name = "Shadow";
            shadGO.hideFlags = HideFlags.HideInHierarchy;


            troops.Add(troop);
        }
    }

    /// <summary>
    /// Rebuilds troopUpdate as one delegate that calls each troop's Update in list order. Clearing
    /// it first stops a repeated call from adding every troop twice.
    /// </summary>
    void InitializeDeligate() {

        troopUpdate = null;

        foreach (Troop included in troops) {

            troopUpdate += new TroopUpdate(included.Update);

        }
    }

    /// <summary>
    /// Reads formation numbers 01, 02, … from the Formation text while IndexOf returns a value
    /// above 0. It treats the text as rows of 124 characters, each cell 3 wide with column 0 at
    /// character 61 and the top row as row 5. Example: a number found at index 313 gives
    /// floor(313/124) = 2, so row = 3, and (313 - 248 - 61)/3 ≈ 1.33 rounds to column 1.
    /// </summary>
    void formationReader() {

        for (int i = 1; Formation.IndexOf((i < 10 ? "0" + i : i.ToString())) > 0; i++) {

            int placePicker = Formation.IndexOf((i < 10 ? "0" + i : i.ToString()));

            Positions[i, 0] = -Mathf.FloorToInt(placePicker / 124f) + 5;
            Positions[i, 1] = Mathf.RoundToInt((placePicker - 124 * Mathf.FloorToInt(placePicker / 124f) - 61) / 3f);
        }
    }

    /// <summary>
    /// hardUpdate gates the shadows, pointer, camera, input and stage logic; without it the call
    /// only refreshes troops and markers. players_ is needed to reach lock targets through
    /// _batPlayer and _bat.
    /// </summary>
    public void Update (ControllerReader gp_Read, bool hardUpdate, List<Player> players_) {

        _troopsCount = 0;

        // Every marker is hidden first, and the branches below switch back on only what the
        // current stage needs, so nothing stays visible from an earlier call.
        filter.GetComponent<SpriteRenderer>().enabled = false;

        _renderer.enabled = false;
        shad.GetComponent<Renderer>().enabled = false;
        _spriteRendererGO.GetComponent<Renderer>().enabled = false;
        _pointer.GetComponent<SpriteRenderer>().enabled = false;
        _pointerShad.GetComponent<SpriteRenderer>().enabled = false;
        _radial0.GetComponent<SpriteRenderer>().enabled = false;
        _radial1.GetComponent<SpriteRenderer>().enabled = false;
        _radial0Shad.GetComponent<SpriteRenderer>().enabled = false;
        _radial1Shad.GetComponent<SpriteRenderer>().enabled = false;

        filter.transform.position = new Vector3(mainBatalion.transform.position.x, mainBatalion.transform.position.y - 0.02f, mainBatalion.transform.position.z);
        _radial0.transform.position = new Vector3(mainBatalion.transform.position.x - 0.15f, mainBatalion.transform.position.y, mainBatalion.transform.position.z);
        _radial1.transform.position = new Vector3(mainBatalion.transform.position.x + 0.15f, mainBatalion.transform.position.y, mainBatalion.transform.position.z);

        _radial0Shad.transform.position = new Vector3(mainBatalion.transform.position.x - 0.15f, mainBatalion.transform.position.y - 0.01f, mainBatalion.transform.position.z - 0.05f);
        _radial1Shad.transform.position = new Vector3(mainBatalion.transform.position.x + 0.15f, mainBatalion.transform.position.y - 0.01f, mainBatalion.transform.position.z - 0.05f);

        for (int i = 0; i < _radialPoint.Count(); i++) {
            _radialPoint[i].GetComponent<SpriteRenderer>().enabled = false;
        }

        GP_Read = gp_Read;

        int i2 = 0;
        _troopAlive = -1;

        // If no troop is alive, the battalion is marked dead, its label is cleared and its marker
        // destroyed, and the call ends before any troop is touched.
        for (i2 = 0; i2 < troops.Count(); i2++) {
            if (!troops[i2]._isDead) {
                _troopAlive = i2;
                break;
            }
        }

        if (_troopAlive < 0 || _troopAlive >= troops.Count()) {
            _isDead = true;
            _worldEtikette.color = Color.clear;
            Destroy(mainBatalion);
            return;
        }

        // On entering Planning, the marker, the planned position and every troop's target are
        // pulled to the leading troop's actual position, so planning starts from where the troops
        // stand.
        if (_prevBattleStage != battleStage) {

            if (battleStage == BattleStage.Planning) {

                if (!troops[_troopAlive]._isDead) {
                    mainBatalion.transform.position = new Vector3(troops[_troopAlive].troopGO.transform.position.x, mainBatalion.transform.position.y, troops[_troopAlive].troopGO.transform.position.z);
                }

                position = new Vector3(mainBatalion.transform.position.x, position.y, mainBatalion.transform.position.z);

                for (int i = 0; i < troops.Count; i++) {
                    troops[i].worldPos = new Vector3(mainBatalion.transform.position.x, position.y, mainBatalion.transform.position.z);
                }

            }

            _prevBattleStage = battleStage;

        }

        for (int i2f = 0; i2f < troops.Count(); i2f++) {

            // Shadows preview the formation around the marker: troopPos gives the rotated slot
            // offset, divided by 5 as in ActionMove. troopPos also updates _prevDir, which the
            // pointer reads further down.
            _troopShadowGO[i2f].transform.position = new Vector3(mainBatalion.transform.position.x - troopPos(troops[i2f].posId, curDir).x / 5, -0.5f, mainBatalion.transform.position.z - troopPos(troops[i2f].posId, curDir).z / 5);

            // Each dead troop frees its slot only once: its posId becomes 100, above the 50 limit.
            // Shadows show only for living troops of the controlled battalion in Planning.
            if (troops[i2f]._isDead && troops[i2f].posId <= 50) {

                freeIndex.Add(troops[i2f].posId);
                troops[i2f].posId = 100;
                _troopShadowGO[i2f].GetComponent<SpriteRenderer>().enabled = false;

            } else if(troops[i2f]._isDead || !hardUpdate || battleStage != BattleStage.Planning){

                 _troopShadowGO[i2f].GetComponent<SpriteRenderer>().enabled = false;

            } else if (!troops[i2f]._isDead) {

                _troopShadowGO[i2f].GetComponent<SpriteRenderer>().enabled = true;

            }
        }
       
        // Sorting keeps freeIndex[0] as the lowest free slot for the compaction below.
        freeIndex.Sort();

        int newLeadIndex = -1;

        for (int i = 0; i < troops.Count(); i++)
        {

            // A living troop whose slot is above the lowest free slot moves into it and frees its
            // own. Example: slot 2 freed gives freeIndex [2]; the troop in slot 5 takes 2 and
            // freeIndex becomes [5], which the troop in slot 6 takes next. Troops are visited in
            // list order.
            if (!troops[i]._isDead && freeIndex.Count() > 0 && troops[i].posId > freeIndex[0]) {

                freeIndex.Add(troops[i].posId);
                troops[i].posId = freeIndex[0];
                freeIndex.RemoveAt(0);
                freeIndex.Sort();

                troops[i]._battleStance = _battleStance;

                if (newLeadIndex == -1) {
                    newLeadIndex = i;
                }

                // During Action, every living troop's target is the marker itself.
                if(battleStage == BattleStage.Action) {
                    troops[i].worldPos = mainBatalion.transform.position;
                }

                troops[i].Update();
                _troopsCount++;

            } else if (!troops[i]._isDead) {

                if (newLeadIndex == -1)
                {
                    newLeadIndex = i;
                }
                troops[i]._battleStance = _battleStance;
                _troopsCount++;

                if (battleStage == BattleStage.Action) {
                    troops[i].worldPos = mainBatalion.transform.position;
                }

                troops[i].Update();
            }
        }

        // The label floats above the leading troop at height 5, shifted 1.25 toward +z.
        if (!troops[_troopAlive]._isDead) {
            _worldEtikette.gameObject.transform.position = new Vector3(troops[_troopAlive].troopGO.transform.position.x, 5, troops[_troopAlive].troopGO.transform.position.z + 1.25f);
        }

        _spriteRendererGO.transform.position = new Vector3(mainBatalion.transform.position.x, -0.2f, mainBatalion.transform.position.z);

        // A controlled Soldier battalion attacking a locked enemy chases it. While both sides are
        // alive, each living troop targets the enemy's leading troop and is updated a second time
        // in this call. _batPlayer is the locked player's ID and _bat
        // indexes its battalions.
        if (hardUpdate && battleStage == BattleStage.Action && !noLock && _battleStance == BattleStance.Attack && _unitType == UnitType.Soldier && !players_.Find(p => p.ID == _batPlayer)._Batalions[_bat]._isDead) {

            for (int i = 0; i < troops.Count(); i++) {
                if (!troops[i]._isDead && !players_.Find(p => p.ID == _batPlayer)._Batalions[_bat].troops[players_.Find(p => p.ID == _batPlayer)._Batalions[_bat]._troopAlive]._isDead) {

                    troops[i].worldPos = players_.Find(p => p.ID == _batPlayer)._Batalions[_bat].troops[players_.Find(p => p.ID == _batPlayer)._Batalions[_bat]._troopAlive].troopGO.transform.position;
                    troops[i].Update();
                }
            }
        }

        float currPointerDir;

        // With the wheel open the pointer follows the stick. The +180 cancels the minus signs in
        // the placement below, so the pointer sits on the stick's side. Otherwise it shows the
        // snapped formation facing.
        if (choosing) {
            currPointerDir = _pointerDir + 180;
        } else {
            currPointerDir = _prevDir;
        }

        if (float.IsNaN(currPointerDir)) {
            currPointerDir = 0;
        }

        // The pointer moves half the remaining gap per call toward a point 1.75 from the marker
        // when MarkerInn is set, and 2.5 from it otherwise.
        _pointer.transform.position = new Vector3(
            Smooth(_pointer.transform.position.x,
            mainBatalion.transform.position.x - Mathf.Cos(currPointerDir * Mathf.Deg2Rad) * (mainBatalion.GetComponent<Animator>().GetBool("MarkerInn") ? 1.75f : 2.5f), 0.5f, true),
            mainBatalion.transform.position.y,
            Smooth(_pointer.transform.position.z,
            mainBatalion.transform.position.z - Mathf.Sin(currPointerDir * Mathf.Deg2Rad) * (mainBatalion.GetComponent<Animator>().GetBool("MarkerInn") ? 1.75f : 2.5f), 0.5f, true)
            );

        _pointer.transform.eulerAngles = new Vector3(90, -currPointerDir + 90, 0);
        _pointerShad.transform.eulerAngles = _pointer.transform.eulerAngles;
        _pointerShad.transform.position = new Vector3(_pointer.transform.position.x, _pointer.transform.position.y - 0.01f, _pointer.transform.position.z - 0.05f);

        // In Action the centre symbol shows, faded and turned to curDir. In Planning only the
        // controlled battalion shows its pointer.
        if (battleStage == BattleStage.Action) {

            _spriteRendererGO.GetComponent<Animator>().SetInteger("BowDefOff", 3);
            _spriteRendererGO.GetComponent<Renderer>().enabled = true;
            _spriteRendererGO.gameObject.transform.eulerAngles = new Vector3(90, curDir, 0);
            _spriteRendererGO.gameObject.transform.localScale = new Vector3(2, 2, 2);
            _spriteRendererGO.GetComponent<Renderer>().material.color = Color.Lerp(_color, Color.clear, 0.4f);

        } else if (battleStage == BattleStage.Planning) {

            if (hardUpdate) {
                _pointer.GetComponent<SpriteRenderer>().enabled = true;
                _pointerShad.GetComponent<SpriteRenderer>().enabled = true;
            }
        } else {
            _spriteRendererGO.GetComponent<Renderer>().enabled = false;
        }

        // MarkerMove switches on line segments as a leading run, so switching them off from the
        // start until the first one already off clears the whole line from the last call.
        for (int c = 0; c < _cursorLObjects.Count(); c++) {
            if (_cursorLObjects[c].GetComponent<SpriteRenderer>().enabled) {
                _cursorLObjects[c].GetComponent<SpriteRenderer>().enabled = false;
                _cursorLObjectsShad[c].GetComponent<SpriteRenderer>().enabled = false;
            } else {
                break;
            }
        }

        // MarkerInn is on in Action and while choosing. Otherwise it follows the lock, and it is
        // written only when it differs from !noLock.
        if (battleStage == BattleStage.Action) {
            mainBatalion.GetComponent<Animator>().SetBool("MarkerInn", true);
            shad.GetComponent<Animator>().SetBool("MarkerInn", true);
        } else if (choosing) {
            mainBatalion.GetComponent<Animator>().SetBool("MarkerInn", true);
            shad.GetComponent<Animator>().SetBool("MarkerInn", true);
        } else if (noLock == mainBatalion.GetComponent<Animator>().GetBool("MarkerInn")) {
            mainBatalion.GetComponent<Animator>().SetBool("MarkerInn", !noLock);
            shad.GetComponent<Animator>().SetBool("MarkerInn", !noLock);
        }

        if (!choosing) {
            // The path line is drawn only for the controlled battalion in Planning, but the marker
            // moves in every stage while the wheel is closed.
            MarkerMove(hardUpdate && battleStage == BattleStage.Planning ? true : false);
        }

        // The marker spins 2 degrees per call, and its shadow copies the rotation.
        mainBatalion.transform.eulerAngles = new Vector3(mainBatalion.transform.eulerAngles.x, mainBatalion.transform.eulerAngles.y + 2, mainBatalion.transform.eulerAngles.z);

        shad.transform.eulerAngles = mainBatalion.transform.eulerAngles;

        // The label fades in by 0.2 per call while Y is held and fades out on release. The open
        // and close sounds play only when the fade is exactly 0 or 1. WorldView zooms the camera
        // out while Y is held.
        if (GP_Read.Y) {
            if (_worldFade == 0) { Audio(4, 0.75f); }
            if (_worldFade >= 1) { _worldFade = 1; } else { _worldFade += 0.2f; }
            _worldEtikette.color = Color.Lerp(Color.clear, Color.white, _worldFade);
            WorldView();
        } else {
            if (_worldFade == 1) { Audio(5, 1.2f); }
            if (_worldFade <= 0) { _worldFade = 0; } else { _worldFade -= 0.2f; }
            _worldEtikette.color = Color.Lerp(Color.clear, Color.white, _worldFade);
        }

        if (hardUpdate) {
            if (!GP_Read.Y && battleStage == BattleStage.Planning) {
                // In Planning the camera aims midway between the marker and troops[0]'s target, or
                // at the marker alone while choosing. CameraMove reads the goal's x and y, and the y
                // holds world z.
                camPosGoal = Vector2.Lerp(new Vector2(mainBatalion.transform.position.x, mainBatalion.transform.position.z), new Vector2(troops[0].worldPos.x, troops[0].worldPos.z), choosing ? 0 : 0.5f);
                CameraMove(camPosGoal, choosing ? MinDistance : camSizeGoal, camPosSpeed);
            }

            // Planning runs either the wheel or the steering, never both in one call.
            switch (battleStage) {
                case BattleStage.Planning:

                    if (choosing) {
                        radiiWeel();
                    } else {
                        PlanMove(players_);
                    }

                    _renderer.enabled = true;
                    shad.GetComponent<Renderer>().enabled = true;
                    break;
                // In Action the formation turns and marches, and the camera eases out toward the
                // origin.
                case BattleStage.Action:

                    ActionMove();
                    ExtendCamera();
                    break;
            }
        }
    }

    /// <summary>
    /// Eases the camera toward the origin and toward size 24, which is 20 plus the 4 that
    /// CameraMove adds.
    /// </summary>
    void ExtendCamera() {
        CameraMove(new Vector2(0, 0), 20, 0.05f);
    }

    /// <summary>
    /// Works like ExtendCamera but aims at size 28, for the world view shown while Y is held.
    /// </summary>
    void WorldView() {
        CameraMove(new Vector2(0, 0), 24, 0.05f);
    }

    /// <summary>
    /// Returns (signed angle in degrees, distance) for the vector from ang1 to ang2, with the angle
    /// in (-180, 180]. Acos gives the angle's size and the sign of the Asin result gives its side.
    /// Mathf.Sign(0) is 1, so a vector pointing straight left gives 180. Example: from (0,0) to
    /// (-1,-1), distance 1.414, acos gives 135, asin is negative, so the result is -135. Equal
    /// points give 0/0 = NaN, which callers check.
    /// </summary>
    public Vector2 angleLength(Vector2 ang1, Vector2 ang2) {

        float rDistance_x = ang2.x - ang1.x;
        float rDistance_y = ang2.y - ang1.y;

        float totalDistance = Mathf.Sqrt(rDistance_x * rDistance_x + rDistance_y * rDistance_y);

        float setAngle = Mathf.Asin(rDistance_y / totalDistance) * Mathf.Rad2Deg;

        float setAbsAngle = Mathf.Acos(rDistance_x / totalDistance) * Mathf.Rad2Deg;

        float outAngle = setAbsAngle * Mathf.Sign(setAngle);

        return new Vector2(outAngle, totalDistance);
    }

    /// <summary>
    /// Runs the action wheel while choosing. B closes it, left or right on the stick picks a half,
    /// and A commits. The right half offers the unit's action and the left half offers Move.
    /// Committing sets the stance, raises nextPlayer and switches battleStage to Action.
    /// </summary>
    void radiiWeel() {

        if (GP_Read.B_Down) {
            choosing = false;
            return;
        }

        int choice = 3;
        float scale_ = 3;

        int actMode = -1;

        _radial0.GetComponent<SpriteRenderer>().enabled = true;
        _radial1.GetComponent<SpriteRenderer>().enabled = true;
        _radial0Shad.GetComponent<SpriteRenderer>().enabled = true;
        _radial1Shad.GetComponent<SpriteRenderer>().enabled = true;
        filter.GetComponent<SpriteRenderer>().enabled = true;

        Color _color0 = Color.Lerp(_color, Color.white, 0.2f);
        Color _color1 = Color.Lerp(Color.white, Color.black, 0.5f);

        // Each axis is remembered only beyond the 0.1 dead zone, so letting go of the stick keeps
        // the last selection.
        if (Mathf.Abs(GP_Read.L_Stick.x) > 0.1f) {
            prevX_ = GP_Read.L_Stick.x;
        }
        if (Mathf.Abs(GP_Read.L_Stick.y) > 0.1f) {
            prevY_ = GP_Read.L_Stick.y;
        }

        _pointerDir = angleLength(new Vector2(0, 0), new Vector2(prevX_, prevY_)).x;

        _radialPoint[0].GetComponent<SpriteRenderer>().enabled = true;

        //Attack/Defend Aim /////////////
        if (_unitType == UnitType.Archer) {

            // Archers get Defensive when locked on their own battalion and the bow attack
            // otherwise.
            if (!noLock && (_lockedName == mainBatalion.name)) {
                choice = 1;
                _radialPoint[choice].transform.eulerAngles = new Vector3(90, 0, 0);
            } else {
                choice = 2;
                _radialPoint[choice].transform.eulerAngles = new Vector3(90, -15, 0);
            }

        } else if (_unitType == UnitType.Soldier) {

            // Soldiers get the attack only when locked on another player's battalion, and Defensive
            // otherwise.
            if (!noLock && (_batPlayer != player && _lockedName != mainBatalion.name)) {
                choice = 3;
                _radialPoint[choice].transform.eulerAngles = new Vector3(90, 45, 0);
            } else {
                choice = 1;
                _radialPoint[choice].transform.eulerAngles = new Vector3(90, 0, 0);
            }
        }

        // The Move icon sits left of the wheel and the chosen action sits right; these are the
        // only two icons shown.
        _radialPoint[0].transform.position = new Vector3(_radial0.transform.position.x - 2.6f, _radial0.transform.position.y + 0.01f, _radial0.transform.position.z);
        _radialPoint[choice].transform.position = new Vector3(_radial0.transform.position.x + 2.8f, _radial0.transform.position.y + 0.01f, _radial0.transform.position.z);

        _radialPoint[choice].transform.localScale = new Vector3(scale_, scale_, scale_);

        _radialPoint[0].GetComponent<SpriteRenderer>().enabled = true;
        _radialPoint[choice].GetComponent<SpriteRenderer>().enabled = true;

        // A forced choice commits Move at once. Otherwise an angle strictly between -90 and 90
        // highlights the right half and arms the action, and any other angle arms Move.
        if (forcedChossing) {
            actMode = 0;
            forcedChossing = false;
        } else if (_pointerDir > -90 && _pointerDir < 90) {

            // The click sound plays only when the highlight switches from the other half, which is
            // detected from the left half's previous colour.
            if (_radial0.GetComponent<SpriteRenderer>().color == _color0) {
                Audio(10, 0.5f);
            }

            _radial0.GetComponent<SpriteRenderer>().color = _color1;
            _radial1.GetComponent<SpriteRenderer>().color = _color0;

            _radial0Shad.GetComponent<SpriteRenderer>().color = Color.Lerp(_color1, Color.black, 0.2f);
            _radial1Shad.GetComponent<SpriteRenderer>().color = Color.Lerp(_color0, Color.black, 0.2f);

            _radialPoint[0].GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.black, 0.5f);
            _radialPoint[choice].GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.black, 0.0f);

            if (GP_Read.A_Down) {
                actMode = choice;
            }

        } else {

            if (_radial0.GetComponent<SpriteRenderer>().color == _color1) {
                Audio(10, 0.5f);
            }

            _radial0.GetComponent<SpriteRenderer>().color = _color0;
            _radial1.GetComponent<SpriteRenderer>().color = _color1;

            _radial0Shad.GetComponent<SpriteRenderer>().color = Color.Lerp(_color0, Color.black, 0.2f);
            _radial1Shad.GetComponent<SpriteRenderer>().color = Color.Lerp(_color1, Color.black, 0.2f);

            _radialPoint[choice].GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.black, 0.5f);
            _radialPoint[0].GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, Color.black, 0.0f);

            if (GP_Read.A_Down) {
                actMode = 0;
            }
        }

        //Start | Attack/Defend/Move
        if (actMode >= 0) {

            // Only Move (0) drops the lock. Choice 3 leaves _aiming as it was.
            switch (actMode) {
                case 0:
                    _battleStance = BattleStance.Move;
                    noLock = true;
                    _lockedName = string.Empty;
                    _aiming = false;
                    break;
                case 1:
                    _battleStance = BattleStance.Defensive;
                    _aiming = false;
                    break;
                case 2:
                    _battleStance = BattleStance.Attack;
                    _aiming = true;
                    break;
                case 3:
                    _battleStance = BattleStance.Attack;
                    break;
            }

            if (_battleStance == BattleStance.Attack) {
                Audio(0, 1);
            }

            if (_battleStance == BattleStance.Defensive) {
                Audio(1, 1);
            }

            if (_battleStance == BattleStance.Move) {
                Audio(11, 0.5f);
            }

            // Committing ends planning for this battalion: nextPlayer is set, and Update takes the
            // Action branch from the next call on.
            nextPlayer = true;
            battleStage = BattleStage.Action;

            choosing = false;
        }
    }

    /// <summary>
    /// Steers the planned position, locks onto battalions, updates curDir and the camera size goal,
    /// and opens the wheel on A.
    /// </summary>
    public void PlanMove(List<Player> players_) {

        //Calculating angle by using absolute distance and the distance in each axis

        float calcedDir = angleLength(new Vector2(position.x, position.z), new Vector2(troops[_troopAlive].worldPos.x, troops[_troopAlive].worldPos.z)).x;

        // When the planned position and the leading troop's target coincide, the angle is NaN and
        // the old facing is kept.
        if (!(float.IsNaN(calcedDir))) {
            curDir = calcedDir;
        }

        //Move Battalion!

        float aspectU = 0.9f; //UnderCorrection

        // Clamped to the range [MinDistance, MaxDistance]; it feeds only the camera size computed
        // below.
        distance0 = Vector2.Distance(new Vector2(mainBatalion.transform.position.x, mainBatalion.transform.position.z), new Vector2(troops[0].worldPos.x, troops[0].worldPos.z)) / 2;

        if (distance0 < MinDistance) {
            distance0 = MinDistance;
        }

        if (distance0 > MaxDistance) {
            distance0 = MaxDistance;
        }

        // Stick input is squared with its sign kept, then quartered: full tilt moves 0.25 per call
        // and half tilt 0.0625, which gives finer control near the centre.
        position = new Vector3(position.x + (((GP_Read.L_Stick.x * GP_Read.L_Stick.x) * Mathf.Sign(GP_Read.L_Stick.x)) / 4), position.y, position.z + (((GP_Read.L_Stick.y * GP_Read.L_Stick.y) * Mathf.Sign(GP_Read.L_Stick.y)) / 4));

        // Every call rescans all living battalions, this one included, for a leading troop within
        // 1.3 of the planned position; a later match overwrites an earlier one.
        noLock = true;

        foreach (Player included in players_) {
            foreach (Batalion includedBat in included._Batalions) {

                if (!includedBat._isDead) {

                    int troopSecured1 = 0;
                    for (troopSecured1 = 0; troopSecured1 < includedBat.troops.Count(); troopSecured1++) {
                        if (!includedBat.troops[troopSecured1]._isDead) {
                            break;
                        }
                    }

                    if (troopSecured1 < includedBat.troops.Count() && Mathf.Abs(Vector2.Distance(new Vector2(position.x, position.z), new Vector2(includedBat.troops[troopSecured1].worldPos.x, includedBat.troops[troopSecured1].worldPos.z))) < 1.3f) {

                        // An enemy in reach locks only for Soldier units, which sets Attack and the
                        // target's ids. Archers can lock only onto their own battalion.
                        if (includedBat.player != player && _unitType == UnitType.Soldier) {

                            if (!_lock) {
                                AudioDelayed(3, 0.05f, 1);
                                _lock = true;
                            }

                            _battleStance = BattleStance.Attack;

                            noLock = false;
                            _lockedName = includedBat.mainBatalion.name;
                            _bat = includedBat.IDpos;
                            _batPlayer = includedBat.player;
                            _lockPos = includedBat.troops[includedBat._troopAlive].worldPos;

                        } else {
                            if (includedBat.mainBatalion.name == mainBatalion.name) {

                                // The self-lock sound needs _newLock, which is set only after an
                                // unlocked call, so a self-lock found before any unlocked call
                                // plays no sound.
                                if (_newLock) {
                                    if (!_lock) {
                                        AudioDelayed(3, 0.05f, 1); //audio attackMove.play 
                                        _lock = true;
                                    }
                                } else {
                                    _lock = true;
                                }

                                // A Soldier battalion locked on itself drops an Attack stance to Defensive.
                                if (_unitType == UnitType.Soldier) {
                                    if (_defend || _battleStance == BattleStance.Attack) {
                                        _battleStance = BattleStance.Defensive;
                                    }
                                }

                                noLock = false;
                                _lockedName = mainBatalion.name;
                                _lockPos = includedBat.troops[includedBat._troopAlive].worldPos;
                            }
                        }
                    }
                }
            }
        }

        // Without a lock, the stance falls back to Move and the lock name is cleared. Since &&
        // binds tighter than ||, this happens for a Soldier in Attack or without _defend, and for an
        // Archer that is not aiming.
        if (noLock) {
            _newLock = true;
            _lock = false;

            if( _unitType == UnitType.Soldier && (_battleStance == BattleStance.Attack || !_defend) || 
                _unitType == UnitType.Archer && !_aiming
                ) {

                _battleStance = BattleStance.Move;
                _lockedName = string.Empty;
                _defend = false;
            }
        } else {
            _newLock = false;
        }

        float diffZoom = 1.2f; //Dynamic Zoomout

        // With c = |d·cos θ|/aspect and s = |d·sin θ| (the aspect multiply and divide cancel), the
        // size is 1.2c + 1.2s + 2 - min(c, s)/0.9. Example with d = 5 and aspect 16/9: at θ = 0, c
        // = 2.81 and s = 0, giving 5.375; at 45°, 2.39 + 4.24 + 2 - 2.21 = 6.42. CameraMove adds 4
        // more. Update passes the stored goal to CameraMove on the next call.
        camSizeGoal = Mathf.Abs(distance0 * Mathf.Cos(curDir * Mathf.Deg2Rad) * (1 / Camera.main.aspect)) * diffZoom + Mathf.Abs(distance0 * Mathf.Sin(curDir * Mathf.Deg2Rad) * Camera.main.aspect) / Camera.main.aspect * diffZoom + 2
            - ((((Mathf.Abs(distance0 * Mathf.Cos(curDir * Mathf.Deg2Rad) * (1 / Camera.main.aspect)) / aspectU) >= (Mathf.Abs(distance0 * Mathf.Sin(curDir * Mathf.Deg2Rad) * Camera.main.aspect) / Camera.main.aspect / aspectU)) ? Mathf.Abs(distance0 * Mathf.Sin(curDir * Mathf.Deg2Rad) * Camera.main.aspect) / Camera.main.aspect / aspectU : Mathf.Abs(distance0 * Mathf.Cos(curDir * Mathf.Deg2Rad) * (1 / Camera.main.aspect)) / aspectU));

        // A opens the wheel. If A lands within 0.1 s of battleStart + planningTime from
        // ControllerScript1, forcedChossing makes the wheel commit Move on its next call;
        // otherwise the lock sound plays.
        if (GP_Read.A_Down) {
            if (!(Mathf.Abs((Time.realtimeSinceStartup - (GameObject.Find("Controller").GetComponent<ControllerScript1>().battleStart + GameObject.Find("Controller").GetComponent<ControllerScript1>().planningTime))) <= 0.1f)) {
                AudioDelayed(3, 0.05f, 1);
            } else {
                forcedChossing = true;
            }
            choosing = true;
        }
    }

    /// <summary>
    /// Plays clip_ from AudioScript._audio on the first idle AudioSource of AudioController,
    /// searching from index 1 on. If all are busy, a new source is added; its index equals the old
    /// count, so i still points at a source. Volume drops as the camera zooms out: volume_ 1 at
    /// size 9 gives 1.25 - 0.45 = 0.8.
    /// </summary>
    public void Audio(int clip_, float volume_) {

        int i = 1;

        for (i = 1; i < GameObject.Find("AudioController").GetComponents<AudioSource>().Length && GameObject.Find("AudioController").GetComponents<AudioSource>()[i].isPlaying; i++) {

        }
        if (i == GameObject.Find("AudioController").GetComponents<AudioSource>().Length) {
            GameObject.Find("AudioController").AddComponent<AudioSource>();
        }

        GameObject.Find("AudioController").GetComponents<AudioSource>()[i].clip = GameObject.Find("AudioController").GetComponent<AudioScript>()._audio[clip_];
        GameObject.Find("AudioController").GetComponents<AudioSource>()[i].volume = 1.25f * volume_ - Camera.main.orthographicSize / 20;
        GameObject.Find("AudioController").GetComponents<AudioSource>()[i].Play();
    }

    /// <summary>
    /// Plays clip_ after time_ seconds on the single AudioSource of Controller, so a new call
    /// replaces a pending or playing delayed clip. The volume is stored in AudioScript._volume, not
    /// on the source.
    /// </summary>
    public void AudioDelayed(int clip_, float time_, float volume_) {
        GameObject.Find("Controller").GetComponent<AudioSource>().clip = GameObject.Find("AudioController").GetComponent<AudioScript>()._audio[clip_];
        GameObject.Find("AudioController").GetComponent<AudioScript>()._volume = volume_;
        GameObject.Find("Controller").GetComponent<AudioSource>().PlayDelayed(time_);
    }

    /// <summary>
    /// Moves point1 one step toward point2 and returns it, snapping when the gap is within speed.
    /// With extSmooth the step is speed times the gap, so 0 toward 10 at 0.1 gives 1, then 1.9.
    /// Without it the step is speed itself. A negative speed, as ActionMove passes, never snaps and
    /// steps away from point2.
    /// </summary>
    public float Smooth(float point1, float point2, float speed, bool extSmooth) {

        if (point1 != point2) {
            if (point1 + speed >= point2 && point1 - speed <= point2) {
                point1 = point2;
            } else {
                if (extSmooth) {
                    point1 -= Mathf.Sign(point1 - point2) * speed * Mathf.Abs(point1 - point2);
                } else {
                    point1 -= Mathf.Sign(point1 - point2) * speed;
                }
            }
        }

        return point1;
    }

    /// <summary>
    /// Eases the marker toward the planned position on each call. When line is true, it also draws
    /// the path from the leading troop's target to the marker.
    /// </summary>
    public void MarkerMove(bool line) {

        if (line) {

            int i;
            float lineSplit = 0.65f;
            i = 0;
            for (; i < troops.Count(); i++) {
                if (!troops[i]._isDead) {
                    break;
                }
            }
            if (i >= troops.Count()) {
                return;
            }

            // Segments start 0.2 from the troop's target and are spaced 0.65 apart along the angle
            // to the marker. The loop stops at the first segment within 2.6 (four spacings) of the
            // marker, so the enabled segments form a leading run.
            Vector2 liner = angleLength(new Vector2(troops[i].worldPos.x, troops[i].worldPos.z), new Vector2(mainBatalion.transform.position.x, mainBatalion.transform.position.z));

            if (!(float.IsNaN(liner.x))) {

                for (int lO_ = 0; lO_ < _cursorLObjects.Count(); lO_++) {
                    _cursorLObjects[lO_].transform.position = new Vector3(troops[i].worldPos.x + Mathf.Cos(liner.x * Mathf.Deg2Rad) * lineSplit * lO_ + Mathf.Cos(liner.x * Mathf.Deg2Rad) * 0.2f, -0.17f, troops[i].worldPos.z + Mathf.Sin(liner.x * Mathf.Deg2Rad) * lineSplit * lO_ + Mathf.Sin(liner.x * Mathf.Deg2Rad) * 0.2f);
                    _cursorLObjectsShad[lO_].transform.position = new Vector3(_cursorLObjects[lO_].transform.position.x, _cursorLObjects[lO_].transform.position.y - 0.01f, _cursorLObjects[lO_].transform.position.z - 0.035f);

                    if (angleLength(new Vector2( _cursorLObjects[lO_].transform.position.x ,_cursorLObjects[lO_].transform.position.z), new Vector2(mainBatalion.transform.position.x, mainBatalion.transform.position.z)).y < lineSplit * 4) {
                        break;
                    }

                    _cursorLObjects[lO_].GetComponent<SpriteRenderer>().enabled = true;
                    _cursorLObjects[lO_].transform.eulerAngles = new Vector3(_cursorLObjects[lO_].transform.eulerAngles.x, -liner.x +90, _cursorLObjects[lO_].transform.eulerAngles.z);
                    _cursorLObjectsShad[lO_].transform.eulerAngles = _cursorLObjects[lO_].transform.eulerAngles;
                    _cursorLObjectsShad[lO_].GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }

        float pos1, pos2;

        // Near a lock target (less than 2 in x and 1.3 in z), the marker is drawn to the locked
        // troop with a faster easing of 0.4.
        if (!noLock && Mathf.Abs(position.x - _lockPos.x) < 2 && Mathf.Abs(position.z - _lockPos.z) < 1.3f) {

            pos1 = Smooth(mainBatalion.transform.position.x, _lockPos.x, 0.4f, true);
            pos2 = Smooth(mainBatalion.transform.position.z, _lockPos.z, 0.4f, true);

        } else {

            if (!troops[_troopAlive]._isDead) {
                // Beyond MaxDistance from the leading troop, the planned point moves 0.25 per call
                // along curDir, which points from the planned point toward the troops, so it
                // drifts back into range.
                if (Vector2.Distance(new Vector2(troops[_troopAlive].troopGO.transform.position.x, troops[_troopAlive].troopGO.transform.position.z), new Vector2(position.x, position.z)) > MaxDistance) {
                    position = new Vector3(position.x + Mathf.Cos(curDir * Mathf.Deg2Rad) / 4, position.y, position.z + Mathf.Sin(curDir * Mathf.Deg2Rad) / 4);
                }
            }
            // Otherwise the marker closes a tenth of the gap per call.
            pos1 = Smooth(mainBatalion.transform.position.x, position.x, 0.1f, true);
            pos2 = Smooth(mainBatalion.transform.position.z, position.z, 0.1f, true);
        }

        if (!troops[_troopAlive]._isDead) {
            mainBatalion.transform.position = new Vector3(pos1, mainBatalion.transform.position.y, pos2);
        }

        shad.transform.position = new Vector3(mainBatalion.transform.position.x, mainBatalion.transform.position.y - 0.01f, mainBatalion.transform.position.z - 0.05f);
    }

    /// <summary>
    /// Eases the main camera's orthographic size toward camSize + 4, and its x and z toward CamPos,
    /// whose y is used as world z. The camera's height is left unchanged.
    /// </summary>
    public void CameraMove(Vector2 CamPos, float camSize, float Speed) {

        Camera.main.orthographicSize = Smooth(Camera.main.orthographicSize, camSize + 4, Speed, true);

        float set1 = Smooth(Camera.main.gameObject.transform.position.x, CamPos.x, Speed, true);
        float set2 = Smooth(Camera.main.gameObject.transform.position.z, CamPos.y, Speed, true);

        Camera.main.gameObject.transform.position = new Vector3(set1, Camera.main.gameObject.transform.position.y, set2);
    }

    private Vector3 troopPos(int posID, float curDir_) {

        float offset = curDir_ + 180;

        int curDirVar = 0;

        // offset is curDir_ + 180, normally 0 to 360, and the 45-wide sector centred on 45·i that
        // holds it gives the snap. Above 337.5 no sector matches and i stays 0, as for angles near
        // 0. Example: curDir_ 100 gives offset 280, so i = 6 and 6·45 - 180 = 90.
        for (int i = 0; i < 8; i++) {
            if (offset > -22.5f + 45 * i && offset <= 22.5f + 45 * i) {
                curDirVar = i;
                break;
            }
        }

        curDirVar *= 45;
        curDirVar -= 180;

        if (curDirVar != _prevDir) {
            _prevDir = curDirVar;
        }

        // Because -sin(a - 90°) = cos a and cos(a - 90°) = sin a, x = col·sin a + row·cos a and z
        // = row·sin a - col·cos a, with [row, col] from Positions[posID + 1] and the snapped angle
        // a in y. Example: a = 0, row 3, col 1 gives (3, 0, -1); callers divide x and z by 5.
        return new Vector3((Mathf.Sin(curDirVar * Mathf.Deg2Rad) * Positions[posID + 1, 1] - Mathf.Sin(curDirVar * Mathf.Deg2Rad - Mathf.PI / 2) * Positions[posID + 1, 0]), curDirVar, (Mathf.Cos(curDirVar * Mathf.Deg2Rad) * -Positions[posID + 1, 1] + Mathf.Cos(curDirVar * Mathf.Deg2Rad - Mathf.PI / 2) * Positions[posID + 1, 0]));
    }

    /// <summary>
    /// Clears _round1 on ControllerScript1, then turns each living troop's stored angle toward
    /// curDir by RotaionSpeed and recomputes its slot for that angle. When every living troop
    /// stands within 0.5 of its slot, all troops are sent to the marker and position catches up
    /// with it.
    /// </summary>
    public void ActionMove() {

        GameObject.Find("Controller").GetComponent<ControllerScript1>()._round1 = false;

        bool ready = true;

        foreach (Troop included in troops) {

            if (!included._isDead) {
                // Brings the angle into (-180, 180]; for example, 190 becomes -170.
                if (included.localPos.y <= -180 || included.localPos.y > 180) {
                    included.localPos.y = -Mathf.Sign(included.localPos.y) * (360 - Mathf.Abs(included.localPos.y));
                }

                float smoothspeed;

                // When the gap is 180 or more, a negative speed makes Smooth turn the other way,
                // across ±180. Example: angle 170 and curDir -170 give a gap of 340, so the angle
                // steps to 180 instead of going back through 0.
                if (included.localPos.y - curDir >= 180 || included.localPos.y - curDir < -180) {
                    smoothspeed = -included.RotaionSpeed;
                } else {
                    smoothspeed = included.RotaionSpeed;
                }

                float _localDirY = Smooth(included.localPos.y, curDir, smoothspeed, false);

                included.tagetPos = new Vector3((Mathf.Sin(_localDirY * Mathf.Deg2Rad) * Positions[included.posId + 1, 1] - Mathf.Sin(_localDirY * Mathf.Deg2Rad - Mathf.PI / 2) * Positions[included.posId + 1, 0]), 0, (Mathf.Cos(_localDirY * Mathf.Deg2Rad)
                        * -Positions[included.posId + 1, 1] + Mathf.Cos(_localDirY * Mathf.Deg2Rad - Mathf.PI / 2) * Positions[included.posId + 1, 0]));

                // With a speed of 1000, x and z snap to the target for any gap up to 1000.
                float _localPosX = Smooth(included.localPos.x, included.tagetPos.x, 1000f, false);
                float _localPosZ = Smooth(included.localPos.z, included.tagetPos.z, 1000f, false);

                included.localPos = new Vector3(_localPosX, _localDirY, _localPosZ);

                // worldPos - localPos/5 is where the troop's slot lies. A troop more than 0.5 away
                // from it in x or z keeps the whole battalion waiting.
                if (!(Mathf.Abs(included.worldPos.x - included.localPos.x / 5 - included.troopGO.transform.position.x) < 0.5f) || !(Mathf.Abs(included.worldPos.z - included.localPos.z / 5 - included.troopGO.transform.position.z) < 0.5f)) {
                    ready = false;
                }
            }
        }

        // Every troop's localPos is then reset to the snapped slot from troopPos, so the stepped
        // angle above does not carry over to the next call.
        foreach (Troop included in troops) {
            included.localPos = troopPos(included.posId, curDir);
        }

        if (ready) {

            // Once in formation, troops target the marker while keeping their own y.
            foreach (Troop included in troops) {
                included.worldPos = new Vector3(mainBatalion.transform.position.x, included.worldPos.y, mainBatalion.transform.position.z);
                included.Update();
            }
        }

        if (ready) {
            position = mainBatalion.transform.position;
        }
    }
}
