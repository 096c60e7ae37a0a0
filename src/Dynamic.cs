using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object each physics step: back and forth along a line of points, or round a circle.
/// A kinematic body is moved through the Rigidbody2D, anything else through the transform.
/// Stands still while the game is paused.
/// </summary>
public class Dynamic : MonoBehaviour
{
    public enum RotDir
    {
        CW,
        CCW
    }

    public enum Type
    {
        Linear,
        Circular
    }

    public Type movementType;

    private Transform _transform;
    private Rigidbody2D _body;

    /// <summary>
    /// Seconds for one there-and-back (linear) or one turn (circular).
    /// </summary>
    private float _time;
    /// <summary>
    /// Part of a cycle already run at spawn, 0 to 1.
    /// </summary>
    private float _startCycle;
    private float _elapsed;

    private List<Vector3> _points = new List<Vector3>();
    private float _pathLength;

    private Vector3 _centre;
    private float _radius;
    private float _startAngle;
    private RotDir _dir;

    /// <summary>
    /// Linear points are in chunk space like the object's position, so they are raised by yOffset.
    /// </summary>
    public void InitLinear(DynamicsLinearJSON json, float yOffset, float spawnPoint)
    {
        movementType = Type.Linear;
        _points.Clear();
        _pathLength = 0;
        if (json.points != null)
        {
            for (int i = 0; i < json.points.Count; i++)
            {
                _points.Add(new Vector3(json.points[i].x, json.points[i].y + yOffset, json.points[i].z));
                if (i > 0)
                {
                    _pathLength += Vector3.Distance(_points[i - 1], _points[i]);
                }
            }
        }
        StartCycle(json.time, spawnPoint);
    }

    /// <summary>
    /// The circle is centred on the object's spawn position and starts at angle degrees.
    /// </summary>
    public void InitCircular(DynamicsCircularJSON json, Vector3 centre)
    {
        movementType = Type.Circular;
        _centre = centre;
        _radius = json.radius;
        _startAngle = json.angle;
        _dir = json.dir;
        StartCycle(json.time, json.spawnPoint);
    }

    private void StartCycle(float time, float spawnPoint)
    {
        _transform = transform;
        _body = GetComponent<Rigidbody2D>();
        _time = time;
        _startCycle = spawnPoint;
        _elapsed = 0;
        // Placed at once, so the object never shows at its spawn point for a frame.
        _transform.position = GetPosition();
    }

    void FixedUpdate()
    {
        if (GameStatics.Game_Paused || _transform == null)
        {
            return;
        }

        _elapsed += Time.fixedDeltaTime;
        Vector3 pos = GetPosition();

        if (_body != null && _body.isKinematic)
        {
            _body.position = new Vector2(pos.x, pos.y);
        }
        else
        {
            _transform.position = pos;
        }
    }

    private Vector3 GetPosition()
    {
        float cycle = _startCycle + ((_time > 0) ? _elapsed / _time : 0);
        cycle -= Mathf.Floor(cycle);

        if (movementType == Type.Circular)
        {
            float sign = (_dir == RotDir.CW) ? -1f : 1f;
            float rad = (_startAngle + sign * cycle * 360f) * Mathf.Deg2Rad;
            return new Vector3(_centre.x + Mathf.Cos(rad) * _radius, _centre.y + Mathf.Sin(rad) * _radius, _transform.position.z);
        }

        if (_points.Count == 0)
        {
            return _transform.position;
        }

        // Out along the points in the first half of the cycle, back in the second.
        float along = (cycle < 0.5f) ? cycle * 2f : (1f - cycle) * 2f;
        float distance = along * _pathLength;
        Vector3 point = _points[_points.Count - 1];
        for (int i = 1; i < _points.Count; i++)
        {
            float segment = Vector3.Distance(_points[i - 1], _points[i]);
            if (distance <= segment)
            {
                point = (segment > 0) ? Vector3.Lerp(_points[i - 1], _points[i], distance / segment) : _points[i];
                break;
            }
            distance -= segment;
        }
        if (_points.Count == 1)
        {
            point = _points[0];
        }
        return new Vector3(point.x, point.y, _transform.position.z);
    }
}
