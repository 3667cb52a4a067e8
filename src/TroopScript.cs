/*
 * Runs one troop each frame according to the controller's battle stage. During planning it heals
 * once and stays still; during action it takes its stats and speed from its battalion's stance,
 * then soldiers chase and strike a target while archers stand and shoot. Start reads the team,
 * battalion and index from the object name, and Update, LateUpdate and the trigger handler all
 * share that controller data. Update counts swings and sets _hit, and LateUpdate applies the blow
 * or fires an arrow in the same frame. OnTriggerEnter picks up enemies, and Reset clears the
 * target and shrinks the sphere so it regrows.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TroopScript : MonoBehaviour
{
    public UnitType _unitType;

    /// <summary>
    /// Start resets this to 10, and the planning-stage heal never raises it above 10.
    /// </summary>
    public float _hp = 10f;

    public float _str = 1f;

    public float _def = 1f;

    public ControllerScript1 _cscript;

    public Vector3 _destination;

    public Color col;

    public NavMeshAgent _nav;

    public bool _attacking;

    public bool _killed;

    public int _swing;

    public bool _hit;

    public int _team;

    public int _batallion;

    public int _index;

    Troop _troop;

    Troop _troopOther;

    Batalion _csBat;

    /// <summary>
    /// Beyond this distance the current target is dropped, and beyond three times this from the own
    /// battalion object as well; two thirds of it (2 with the defaults) bounds the approach band
    /// used when chasing.
    /// </summary>
    public float _maxTargetDistance = 3f;

    public float _maxAttackDistance = 0.5f;

    /// <summary>
    /// Next radius for the regrowing trigger sphere: Reset sets it to 0 and Update grows the
    /// collider from there in steps of 0.65.
    /// </summary>
    private float _rad = 6.5f;

    private GameObject _bat;

    public GameObject _target;

    public bool _targetFound;

    public bool _testingIsDead;

    public string _t;

    /// <summary>
    /// Makes the planning heal happen once per planning stage; the action stage sets it back to
    /// true on every frame.
    /// </summary>
    private bool _newRound = true;

    private float _waitTime = 0.5f;

    public float _targetDistance;

    private Color _clr;

    public BattleStance _battleStance = BattleStance.Move;

    public int _batDir;

    public float _teamCount;

    public float _otherTC;

    /// <summary>
    /// Side-size bonus added to every blow, kept within -0.6 to 0.6.
    /// </summary>
    public float _balance;

    public float _flanking;

    private GameObject _arrowPrefab;

    private GameObject _arrowShot;

    private ArrowScript _arrowScript;

    /// <summary>
    /// Frames in one swing cycle: 6 for soldiers and 30 for archers.
    /// </summary>
    private int _swingTime;

    public float _angle;

    public float _backAngle;

    void Start()
    {
        _cscript = GameObject.Find("Controller").GetComponent<ControllerScript1>();
        _nav = GetComponent<NavMeshAgent>();
        _attacking = false;
        _hp = 10;
        _str = 1;
        _def = 1;
        _swing = 0;

        // Names carry two-digit fields after ".T", ".B" and ".I", for example "X.T02.B05.I11"
        // gives team 2, battalion 5, index 11; the team is the player's ID, the others index that
        // player's battalion and troop lists.
        Int32.TryParse(this.name.Substring(this.name.IndexOf(".T") + 2, 2), out _team);
        Int32.TryParse(this.name.Substring(this.name.IndexOf(".B") + 2, 2), out _batallion);
        Int32.TryParse(this.name.Substring(this.name.IndexOf(".I") + 2, 2), out _index);

        _troop = _cscript._Players.Find(p => p.ID == _team)._Batalions[_batallion].troops[_index];
        _csBat = _cscript._Players.Find(p => p.ID == _team)._Batalions[_batallion];
        // Builds the battalion object name with zero padding, so team 2 and battalion 5 look up
        // "battalion.T02.B05".
        _bat = GameObject.Find("battalion.T" + (_team < 10 ? "0" : string.Empty) + _team.ToString() + ".B" + (_batallion < 10 ? "0" : string.Empty) + _batallion.ToString());

        GetComponent<SphereCollider>().radius = 6.5f;
        this.tag = "team" + _team.ToString();
        _unitType = _troop._unitType;
        if(_unitType == UnitType.Soldier)
        {
            this.gameObject.layer = 8;
            _swingTime = 6;
        }
        if(_unitType == UnitType.Archer)
        {
            this.gameObject.layer = 9;
            _swingTime = 30;
        }

        // The agent is halted at spawn, and the first action frame resumes it through ResumeNav.
        _nav.Stop();

        _arrowPrefab = Resources.Load<GameObject>("Art/Units/Archer/Arrow");
    }

    /// <summary>
    /// Re-enables the agent and resumes it after _waitTime seconds, giving the new round a short
    /// pause before movement.
    /// </summary>
    IEnumerator ResumeNav()
    {
        _nav.enabled = true;
        yield return new WaitForSeconds(_waitTime);
        _nav.enabled = true;
        _nav.Resume();
    }

    void Update()
    {
        if(_team == 2)
        {
            GetComponentInChildren<SpriteRenderer>().color = Color.magenta;
        }

        if(_team == 3)
        {
            GetComponentInChildren<SpriteRenderer>().color = Color.yellow;
        }

        if(_cscript.currentBattleStage == BattleStage.Planning)
        {
            // Runs once per planning stage: heals 1 hp, so a troop at 7 comes back at 8, and once
            // capped at 10 it clears the battalion's _aiming flag.
            if(_newRound)
            {
                _hp = _hp + 1;
                if(_hp > 10f)
                {
                    _hp = 10f; 
                    _csBat._aiming = false;
                }

                _newRound = false;
                _nav.enabled = true;
                // Toggling leaves the agent disabled for the rest of planning.
                _nav.enabled = false;
                if (_unitType == UnitType.Archer) { _attacking = false; }
            }
            return;
        }

        _nav.enabled = true;

        // True only on the first action frame after planning, because the action stage keeps
        // _newRound true from then on; archers resume shooting here only while their battalion is
        // still aiming.
        if (!_newRound)
        {
            StartCoroutine(ResumeNav());
            if (_unitType == UnitType.Archer && _csBat._aiming)
            {
                _attacking = true;
            }
        }

         _newRound = true;

        // Stance sets the stats: Attack raises strength to 1.5, Defensive raises defence and slows
        // the troop, and Move is the fastest; archers use their own speeds and a smaller defensive
        // bonus below.
        if(_unitType == UnitType.Soldier)
        {
            _battleStance = _csBat._battleStance;

            if (_battleStance == BattleStance.Attack)
            {
                _str = 1.5f;
                _def = 1;
                _nav.speed = 7.5f;
            }

            if (_battleStance == BattleStance.Defensive)
            {
                _str = 1;
                _def = 2;
                _nav.speed = 4f;
            }

            if (_battleStance == BattleStance.Move)
            {
                _str = 1;
                _def = 1;
                _nav.speed = 8.5f;
            }
        }

        if (_unitType == UnitType.Archer)
        {
            _battleStance = _csBat._battleStance;

            if (_battleStance == BattleStance.Attack)
            {
                _str = 1.5f;
                _def = 1; 
                _nav.speed = 8.5f;
            }

            if (_battleStance == BattleStance.Defensive)
            {
                _str = 1;
                _def = 1.5f;
                _nav.speed = 6.5f;
            }

            if (_battleStance == BattleStance.Move)
            {
                _str = 1;
                _def = 1;
                _nav.speed = 9.5f;
            }
        }

        _teamCount = _cscript._teamCount[_team];

         // Compares side sizes, using the target's count as read in its own last Update: 20
         // against 10 gives 20/10/10 = 0.2, 10 against 40 gives -0.4, and 80 against 10 gives 0.8,
         // which is capped at 0.6.
         if (_targetFound && !_troopOther._isDead)
        {
            _otherTC = _target.GetComponent<TroopScript>()._teamCount;
            if(_otherTC > _teamCount)
            {
                _balance = (_otherTC / _teamCount) / 10;
            }
            if (_otherTC < _teamCount)
            {
                _balance = -(_teamCount / _otherTC) / 10;
            }
            if (_otherTC == _teamCount)
            {
                _balance = 0;
            }
            if(_balance <= -0.6f)
            {
               _balance = -0.6f;
            }
            if (_balance >= 0.6f)
            {
                _balance = 0.6f;
            }
         }

         // Death is checked after the stats update and before any targeting, so a dead troop marks
         // its shared record and stops this frame.
         if(_hp <= 0)
        {//kill code
            _troop._isDead = true;
            Destroy(this.gameObject);
            return;
        }

        if (_targetFound)
        {
            if(_troopOther._isDead)
            {
                Reset();
            }

            else
            {
                _targetDistance = Vector3.Distance(this.transform.position, _target.transform.position);
                if (_targetDistance > _maxTargetDistance)
                { Reset(); }

                if (Vector3.Distance(this.transform.position, _bat.transform.position) > _maxTargetDistance * 3)
                { Reset(); }
            }
        }

        if(_unitType == UnitType.Soldier)
        {

            if (_attacking)
            {
                if(!_troopOther._isDead)
                {
                    // The swing counter climbs to _swingTime and holds there until the target is
                    // within attack range; LateUpdate then pushes it past the limit, and the next
                    // frame restarts it at 0 and counts again.
                    if (_swing == _swingTime && Vector3.Distance(this.transform.position, _target.transform.position) < _maxAttackDistance)
                    {
                        _hit = true;
                    }

                    if (_swing > _swingTime)
                    {
                        _swing = 0;
                    }

                    if (_swing < _swingTime)
                    {
                        _swing++;
                    }

                    // Debug line colours: red beyond two thirds of the target range, yellow in the
                    // approach band, green within strike distance.
                    if (_targetDistance > _maxTargetDistance * (2f / 3f))
                    {
                        _clr = Color.red;
                    }
                    else if (_targetDistance <= _maxTargetDistance * (2f / 3f) && _targetDistance > _maxAttackDistance)
                    {
                        _clr = Color.yellow;
                    }
                    else if (_targetDistance <= _maxAttackDistance)
                    {
                        _clr = Color.green;
                    }

                    Debug.DrawLine(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_target.transform.position.x, 0, _target.transform.position.z), _clr);

                    _angle = Mathf.Abs(Vector3.Angle(_target.transform.position - transform.position, transform.forward));
                    // Chases only while the target is within 45 degrees ahead and between one
                    // third and two (the defaults) away; otherwise it holds position and turns
                    // toward the target at 2 radians per second.
                    if (_angle < 45f && _targetDistance < _maxTargetDistance * (2f / 3f) && _targetDistance > _maxAttackDistance*(2f/3f))
                    {
                        _destination = new Vector3(_target.transform.position.x, 0, _target.transform.position.z);
                        _destination = _destination - (_destination.normalized / 10);
                        _nav.SetDestination(_destination);
                    }else
                    {
                        _nav.SetDestination(this.transform.position);
                        transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, (_target.transform.position - this.transform.position), 2f * Time.deltaTime, 0.0f));
                    }
                }
                
            }
            else
            {
                // A soldier without a fight clears its target and walks back toward its assigned
                // destination.
                Reset();
                _nav.SetDestination(_troop._destination);
            }
        }

        if (_killed)
            Reset();
         else if (GetComponent<SphereCollider>().radius < 6.5)
        {
            GetComponent<SphereCollider>().radius = _rad;
            _rad = _rad + 0.65f;
        }
        if(_unitType == UnitType.Archer)
        {
            if (_attacking)
            {
                _nav.Stop();
                
                // Archers face their own battalion object while shooting, and their swing counter
                // cycles without any range check.
                transform.rotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, (_bat.transform.position - this.transform.position), 4f * Time.deltaTime, 0.0f));
                if (_swing == _swingTime)
                {
                    _hit = true;
                }

                if (_swing > _swingTime)
                {
                    _swing = 0;
                }

                if (_swing < _swingTime)
                {
                    _swing++;
                }
            }
            else
            {
                _nav.SetDestination(_troop._destination);
                _nav.Resume();
            }
        }
    }

    void LateUpdate()
    {
        if (_cscript.currentBattleStage == BattleStage.Planning)
        {
            return;
        }

        if (!_attacking)
        {
            return;
        }
        // Runs after Update, so a hit flagged this frame is resolved before the next frame's swing
        // counting.
        if (_hit)
        {//fight code
            if(_unitType == UnitType.Soldier && !_troopOther._isDead)
            {
                _angle = Mathf.Abs(Vector3.Angle(_target.transform.position - transform.position, transform.forward));
                _backAngle = Mathf.Abs(Vector3.Angle(transform.position - _target.transform.position, _target.transform.forward));
                // Flank bonus applies only with the target inside this troop's front 45 degrees.
                // _backAngle is measured from the target's facing, so 0 means a frontal blow and
                // 180 one from directly behind: 45-90 adds 0.5, 90-135 adds 1, and 135-180 adds
                // 1.5.
                if (_angle <= 45)
                {
                    if (_backAngle >= 45 && _backAngle < 90)
                    {
                        _flanking = 0.5f;
                    }
                    else if (_backAngle >= 90 && _backAngle < 135)
                    {
                        _flanking = 1f;
                    }
                    else if (_backAngle >= 135 && _backAngle <= 180)
                    {
                        _flanking = 1.5f;
                    }
                    else
                    { _flanking = 0f; }

                    // Damage is (strength + flank + balance) / target defence; an Attack-stance
                    // rear hit of 1.5 + 1.5 + 0 against defence 2 removes 1.5 hp.
                    _target.GetComponent<TroopScript>()._hp = _target.GetComponent<TroopScript>()._hp - (_str + _flanking + _balance) / _target.GetComponent<TroopScript>()._def;
                }
                if (_target.GetComponent<TroopScript>()._hp <= 0)
                {
                    Reset();
                }
                else
                {
                    // An idle soldier that is struck takes this troop as its target and turns to
                    // fight back.
                    if (!_target.GetComponent<TroopScript>()._attacking && _target.GetComponent<TroopScript>()._unitType == UnitType.Soldier)
                    {
                        _target.GetComponent<TroopScript>()._attacking = true;
                        _target.GetComponent<TroopScript>()._troopOther = _troop;
                        _target.GetComponent<TroopScript>()._target = this.gameObject;
                        _target.GetComponent<TroopScript>()._targetFound = true;
                        _target.GetComponent<TroopScript>()._nav.SetDestination(this.transform.position);
                        _target.GetComponent<TroopScript>()._t = this.name;
                    }
                }

                // Pushes the counter past _swingTime so that Update restarts the cycle.
                _swing++;
                _hit = false;
            }

            if(_unitType == UnitType.Archer)
            {
                // The arrow flies toward the battalion's main target with up to 1 unit of random
                // spread in x and z, at the archer's own height; its strength is a tenth of the
                // archer's, so 1.5 becomes 0.15.
                _arrowShot = Instantiate(_arrowPrefab, this.transform.position, Quaternion.identity) as GameObject;
                _arrowScript = _arrowShot.GetComponent<ArrowScript>();
                _arrowScript._str = _str / 10f;
                _arrowScript._balance = _balance;
                _arrowScript._Speed = 0.75f;
                _arrowScript._Taget = new Vector3(_csBat.mainBatalion.transform.position.x + UnityEngine.Random.Range(-1f, 1f), this.transform.position.y, _csBat.mainBatalion.transform.position.z + UnityEngine.Random.Range(-1f, 1f));
                _swing++;
                _hit = false;
            }
        }
    }

    /// <summary>
    /// Drops the target and stops attacking; when a target is dropped, the trigger sphere shrinks
    /// to 0 and regrows from _rad to find new enemies.
    /// </summary>
    void Reset()
    {//reset
        if (_targetFound)
            GetComponent<SphereCollider>().radius = _rad = 0f;
        _attacking = false;
        _targetFound = false;
        _target = null;
        _troopOther = null;
        _killed = false;
        _swing = 0;
    }

    /// <summary>
    /// Arrow damage follows the melee formula without the flank term: (arrow strength + balance) /
    /// defence.
    /// </summary>
    void arrowDmg(Collider other)
    {
        _hp = _hp - ((other.gameObject.GetComponent<ArrowScript>()._str + other.gameObject.GetComponent<ArrowScript>()._balance) / _def);
        Destroy(other);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "arrow") 
        {
            arrowDmg(other);
        }

        // Past the arrow check, only objects with a troop-style name count; a soldier already in
        // its approach band keeps its target, and archers never pick targets by trigger.
        if (other.name.IndexOf(".T") < 0)
            return;
        if (_attacking && _targetDistance < _maxTargetDistance * (2f / 3f) && _targetDistance > _maxAttackDistance )
            return;
        if (_unitType == UnitType.Archer)            
            return;

        if (other.gameObject.GetComponent<TroopScript>()._team != _team)
        {//another team
            // Enemies inside the sphere during planning are ignored; once the action stage starts,
            // the shrinking and regrowing sphere lets them be picked up again.
            if (_cscript.currentBattleStage == BattleStage.Planning)
            {//can't fight
                return;
            }

            int othTeam;
            Int32.TryParse(other.name.Substring(other.name.IndexOf(".T") + 2, 2), out othTeam);
            int othBattalion;
            Int32.TryParse(other.name.Substring(other.name.IndexOf(".B") + 2, 2), out othBattalion);
            int othIndex;
            Int32.TryParse(other.name.Substring(other.name.IndexOf(".I") + 2, 2), out othIndex);

            _attacking = true;
            // Links the shared troop record, which Update and LateUpdate check through _isDead to
            // end the fight.
            _troopOther = _cscript._Players.Find(p => p.ID == othTeam)._Batalions[othBattalion].troops[othIndex];
            _target = other.gameObject;
            _targetFound = true;
            _nav.SetDestination(other.transform.position);
            _t = _troopOther.troopGO.name;
        }
    }
}
