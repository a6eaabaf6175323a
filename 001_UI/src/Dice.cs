/*
 * Animates a die roll: StartRotation, or ChangeLuck for a reroll, launches the rigidbody upward,
 * and Update spins it about a random diagonal axis each frame. It keeps spinning until a caller
 * sets IsStop. After that, once the die stays below bottomY for a random delay, or once a stall
 * fallback fires, DisplayValue snaps it to the orientation for Value and calls onFinshed. The
 * result shown comes from Value or Type, not from the physics.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Dice : MonoBehaviour
{
    public delegate void OnFinish();
    public OnFinish onFinshed;
   
    private int _value = 1;
    private DiceType _type;
    private float bottomY = -230;
    private float speed = 2000;
    private Vector3 rotateDirection = Vector3.one;
    private float _rollTime = 0;
    private float _totalRollTime = 0;
    private float _stopDelay = 0.6f;
    private bool _isStop = true;
    private bool _finish = true;


    void Start()
    {
        speed = NGUITools.RandomRange(1500, 3000);
        ChangeRotateDirection();
        // The landing line sits 30 units above the starting height, so the die counts as down once
        // it falls back near where it began.
        bottomY = transform.localPosition.y + 30;
    }

    public DiceType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
            // Type's integer value becomes the face value; DisplayValue reduces it modulo 6 later.
            _value = (int)value;
        }
    }

    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    public void StartRotation()
    {
        rigidbody.useGravity = true;
        _isStop = false;
        _finish = false;
        _rollTime = 0;
        _totalRollTime = 0;
        rigidbody.isKinematic = false;
        Vector3 direction = Vector3.up * UnityEngine.Random.Range(200f,250f) ;
        GetComponent<Rigidbody>().AddForce(direction, ForceMode.Impulse);        
    }

    void Update()
    {
        // Idle once stopped and finished; while IsStop is false neither timer grows, so the die
        // only spins.
        if (_isStop && _finish) return;

        float dt = Time.deltaTime;
        transform.Rotate(rotateDirection * speed * dt,Space.Self);

        if (_isStop)
        {
            // After IsStop, time counts only while the die is below bottomY, and bouncing above it
            // restarts the count; the stall timer is zeroed while the die is low.
            if (transform.localPosition.y < bottomY)
            {
                _rollTime += dt;
                _totalRollTime = 0;
            }
            else
            {
                _rollTime = 0;
            }
        }
        else
        {
            _rollTime = 0;
        }

        if (_rollTime > _stopDelay)
        {
            DisplayValue();                     
        }

        if (_isStop) _totalRollTime += dt;
        // Stall fallback for a die stuck above the line: after 5 seconds the value is shown
        // anyway. Between 1 and 5 seconds, random pushes along rotateDirection that grow with the
        // elapsed time try to knock it down.
        if (_totalRollTime > 5)
        {
            DisplayValue();
            _totalRollTime = 0;
        }
        else if(_totalRollTime > 1)
        {           
            _totalRollTime = Mathf.Min(5, _totalRollTime);
            int r = Random.Range(0f, 1f) > 0.5f ? 10 : -10;
            rigidbody.AddForce(rotateDirection * r * _totalRollTime, ForceMode.Acceleration);
        }
    }

    public bool IsStop
    {
        get
        {
            return _isStop;
        }
        set
        {
            _isStop = value;
            if (_isStop)
            {
               // Each stop draws a fresh landing delay of 0.4 to 1.2 seconds.
               _stopDelay = UnityEngine.Random.Range(0.4f, 1.2f);
            }
        }
    }

    public bool IsFinish
    {
        get
        {
            return _finish;
        }
    }

    private void DisplayValue() 
    {
        // Wraps the value into 0..5 to index EulerAnglesList, e.g. 7 becomes 1 and -1 becomes 5;
        // the random turn about world up then changes only the heading and keeps the same face up.
        _value = _value % 6;
        if (_value < 0) _value += 6;
        Vector3 euler = EulerAnglesList[_value];
        transform.localEulerAngles = euler;
        transform.Rotate(Vector3.up, NGUITools.RandomRange(0, 360), Space.World);
        _finish = true;
        // Kinematic freezes the die in the shown pose until StartRotation or a reroll clears it.
        rigidbody.isKinematic = true;
        if (onFinshed != null)
        {
            onFinshed();
        }
        
    }

    private static IList<Vector3> angleList = null;
    private static IList<Vector3> EulerAnglesList
    {
        get
        {
            if (angleList == null)
            {
                angleList = new List<Vector3>();
                Vector3 one = new Vector3(-90, 0, 0);
                angleList.Add(one);
                Vector3 two = new Vector3(0, 180, 180);
                angleList.Add(two);
                Vector3 three = new Vector3(0, 180, 270);
                angleList.Add(three);
                Vector3 four = new Vector3(0, 0, 90);
                angleList.Add(four);
                Vector3 five = new Vector3(0, 0, 0);
                angleList.Add(five);
                Vector3 six = new Vector3(90, 180, 0);
                angleList.Add(six);                               
            }

            return angleList;
        }
    }

    public void ChangeLuck()
    {
        ResetLuck();
    }

    public void ChangeLuck(float delay)
    {        
        if (delay <= 0)
        {
            ResetLuck();
        }
        else
        {
            // Invoke calls the method by name, so renaming ResetLuck would silently break delayed
            // rerolls.
            Invoke("ResetLuck", delay);
        }    
    }

    private void ResetLuck()
    {
        // A reroll request is dropped while a roll is still running.
        if (!_finish) return;
        ChangeRotateDirection();
        _isStop = false;
        _finish = false;
        _rollTime = 0;
        _totalRollTime = 0;
        rigidbody.isKinematic = false;
        Vector3 direction = Vector3.up * UnityEngine.Random.Range(200f, 250f);
        GetComponent<Rigidbody>().AddForce(direction, ForceMode.Impulse);
    }

    private void ChangeRotateDirection()
    {
        rotateDirection.x = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1;
        rotateDirection.y = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1;
        rotateDirection.z = UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1;
    }

    void OnCollisionEnter(Collision collision)
    {
    }
        
}
