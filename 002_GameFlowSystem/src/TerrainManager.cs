using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Classifies the ground under and ahead of the ball and dispatches each ground type's events to
/// the handlers registered for it.
/// </summary>
public class TerrainManager : ManagerSingleton<TerrainManager>
{
    public enum GroundType
    {
        Unknown,
        Fairway,
        Fringe,
        Green,
        LightRough,
        Rough,
        HeavyRough,
        Bunker,
        Water,
        OutOfBound
    }

    public enum GroundDetail
    {
        None
    }

    public delegate void OnReadyHandler();

    public delegate void OnEnterHandler(float distanceToGround);

    public delegate void OnEffectHandler(Vector3 effectPos);

    public delegate void OnStayHandler(float distanceToGround);

    public delegate void OnTouchHandler();

    public delegate void OnExitHandler();

    public static event OnReadyHandler OnReady;

    private Dictionary<GroundType, GroundData> _groundData = new Dictionary<GroundType, GroundData>();

    private CurrentGroundInfo _currentGround = new CurrentGroundInfo();

    public CurrentGroundInfo CurrentGround
    {
        get { return _currentGround; }
    }

    private GroundData GetGroundData(GroundType groundType)
    {
        GroundData data;
        if (!_groundData.TryGetValue(groundType, out data))
        {
            data = new GroundData();
            _groundData.Add(groundType, data);
        }
        return data;
    }

    public void RegisterOnEnter(GroundType groundType, OnEnterHandler handler)
    {
        GetGroundData(groundType).OnEnter += handler;
    }

    public void UnregisterOnEnter(GroundType groundType, OnEnterHandler handler)
    {
        GetGroundData(groundType).OnEnter -= handler;
    }

    public void RegisterOnEffect(GroundType groundType, OnEffectHandler handler)
    {
        GetGroundData(groundType).OnEffect += handler;
    }

    public void UnregisterOnEffect(GroundType groundType, OnEffectHandler handler)
    {
        GetGroundData(groundType).OnEffect -= handler;
    }

    public void RegisterOnStay(GroundType groundType, OnStayHandler handler)
    {
        GetGroundData(groundType).OnStay += handler;
    }

    public void UnregisterOnStay(GroundType groundType, OnStayHandler handler)
    {
        GetGroundData(groundType).OnStay -= handler;
    }

    public void RegisterOnTouch(GroundType groundType, OnTouchHandler handler)
    {
        GetGroundData(groundType).OnTouch += handler;
    }

    public void RegisterOnExit(GroundType groundType, OnExitHandler handler)
    {
        GetGroundData(groundType).OnExit += handler;
    }

    public void UnregisterOnExit(GroundType groundType, OnExitHandler handler)
    {
        GetGroundData(groundType).OnExit -= handler;
    }

    public bool IsCurrentGround(GroundType groundType)
    {
        return _currentGround.type == groundType;
    }

    public void SetActiveCurrentGround(BallPhysics ball)
    {
        throw new NotImplementedException();
    }

    public void ForceUpdateCurrentGround(BallPhysics ball, Vector3 position)
    {
        throw new NotImplementedException();
    }

    public bool FindPositionByGroundType(GroundType groundType, out Vector3 position)
    {
        throw new NotImplementedException();
    }

    public void PrepareForNextShot()
    {
        throw new NotImplementedException();
    }
}
