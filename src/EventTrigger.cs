/*
 * Declares the callback signatures for game events: ground hits, gestures, collisions, hero
 * deaths, drop groups, rewards, battle exits, UI completion, action-point changes and vigor
 * additions. Every one returns void, so subscribers only react.
 */
using ElvaZoEngine.LitJson;
using UnityEngine;
using ElvaZoEngine.Net.Http;

public delegate void OnGroundDelegate(Vector3 pos, bool walkable);
public delegate void OnGestureDelegate();
public delegate void OnCollider();
public delegate void OnHeroDie(Controller sprite);
public delegate void DropOutGroupDelegate(int pos);
public delegate void OnBossBattleRevive();
public delegate void SendConversineResultDelegate(int heroId, int stateId);
public delegate void DropRewardsDelegate();
public delegate void CompleteCollectionRewards();
public delegate void DropOverGroupDelegate(int pos, int luckID);
public delegate void OnExitBattleApp(bool isWin);
public delegate void UIOverDelegate();
public delegate void OnChangeAPPoint(Controller.HTeam team, float point);
public delegate void OnAfterAddVigor();
