/*
 * Exposes the C# type PelviZa.GMEntity to Lua through xLua by filling the lookup tables xLua
 * consults when a script touches an entity or the class. __Register first gets the
 * ObjectTranslator bound to the Lua state, then runs two bracketed phases.
 * BeginObjectRegister/EndObjectRegister fill the per-instance method, getter and setter tables.
 * BeginClassRegister/EndClassRegister fill the class table with a creator callback, six float
 * constants and class-level getters and setters. Each entry pairs a Lua-visible key string with a
 * static handler of this partial class, so a script's access goes from key to table to handler.
 */
using System;
using XLua;
using RealStatePtr = System.IntPtr;

namespace XLua.CSObjectWrap
{
    public partial class PelviZaGMEntityWrap
	{
		/// <summary>
		/// Takes the raw lua_State pointer, aliased here as RealStatePtr, returns nothing and does
		/// no validation of L itself. The Lua stack is left balanced only if each Begin call keeps
		/// its matching End call.
		/// </summary>
		public static void __Register(RealStatePtr L)
		{
			// The translator owns the mapping between C# objects and Lua userdata for one
			// particular state. Looking it up in the pool by L, rather than holding a single
			// global one, keeps each state's registration separate. The same translator is passed
			// to every Begin, End and RegisterObject call below, so all entries land in this
			// state's tables.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			// This Type value keys every table built below. All Begin and End calls receive the
			// same variable, so changing the type in only one call would split the registration
			// across two types.
			Type type = typeof(PelviZa.GMEntity);
			// In xLua the integer arguments are capacity hints in the order metamethods, methods,
			// getters and setters, followed by a type id. Here they are 0 metamethods, 173
			// methods, 96 getters and 61 setters, matching the RegisterFunc calls below for
			// METHOD_IDX, GETTER_IDX and SETTER_IDX. Adding or removing an entry should update its
			// count. For example, one more method makes 174. The numbers only presize Lua tables,
			// so a mismatch costs rehashing rather than failing.
			Utils.BeginObjectRegister(type, L, translator, 0, 173, 96, 61, -1);
			
			// Each METHOD_IDX entry stores a C function under a string key in the instance method
			// table, so a script calls it with colon syntax, for example entity:SetBaseData(...).
			// The string is the only name Lua sees. Renaming the C# handler still compiles, but
			// changing the string breaks every script that uses the old key.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetBaseData", _m_SetBaseData);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "WaitCreate", _m_WaitCreate);
			// Update and LateUpdate are registered as ordinary callable methods, so Lua can invoke
			// them directly. Nothing in this registration ties them to a frame loop.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Update", _m_Update);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LateUpdate", _m_LateUpdate);
			// GetVector, GetPosition and GetScale are registered as methods, not as GETTER_IDX
			// properties. Lua must therefore call them with parentheses, and reading
			// entity.GetPosition without a call yields the function itself rather than a position.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetVector", _m_GetVector);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetPosition", _m_GetPosition);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetScale", _m_GetScale);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetScale", _m_SetScale);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetPosition", _m_SetPosition);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetPosition2D", _m_SetPosition2D);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetLocalPosition", _m_SetLocalPosition);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetEulerAngles", _m_SetEulerAngles);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetEulerAngles", _m_GetEulerAngles);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetTargetEulerAngles", _m_GetTargetEulerAngles);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetVisible", _m_SetVisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsVisible", _m_IsVisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsPlayer", _m_IsPlayer);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsAutoTaskRobot", _m_IsAutoTaskRobot);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsLocalPlayer", _m_IsLocalPlayer);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetEntityId2Server", _m_SetEntityId2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Release", _m_Release);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Dispose", _m_Dispose);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnDrawGizmos", _m_OnDrawGizmos);
			// ToString is registered as an ordinary method under METHOD_IDX and is reached by
			// entity:ToString(). The metamethod count given to BeginObjectRegister is 0, and no
			// entry in this registration goes into the metatable itself.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ToString", _m_ToString);
			// The Anim_ block is kept together for reading, but order inside a table carries no
			// meaning because entries are keyed by string. Moving a line only matters if it
			// crosses a Begin or End call. If the same key were registered twice in one table, the
			// later assignment would replace the earlier one.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_ClearAnimationClipEvent", _m_Anim_ClearAnimationClipEvent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_GetMessageAgent", _m_Anim_GetMessageAgent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_RemoveMessageAgentEvent", _m_Anim_RemoveMessageAgentEvent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_ClearMessageAgentEvent", _m_Anim_ClearMessageAgentEvent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_AddAnimationClipEvent", _m_Anim_AddAnimationClipEvent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_PlayStand", _m_Anim_PlayStand);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_PlayRun", _m_Anim_PlayRun);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_PlayRunAdd", _m_Anim_PlayRunAdd);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_PlayRunAway", _m_Anim_PlayRunAway);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_PlayWalk", _m_Anim_PlayWalk);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_StandRunBlendIndex", _m_Anim_StandRunBlendIndex);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetTrigger", _m_Anim_SetTrigger);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetBool", _m_Anim_SetBool);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetFloat", _m_Anim_SetFloat);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetInteger", _m_Anim_SetInteger);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_GetInteger", _m_Anim_GetInteger);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetTriggerInteger", _m_Anim_SetTriggerInteger);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_GetAnimator", _m_Anim_GetAnimator);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_GetAnimationClip", _m_Anim_GetAnimationClip);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_IsAnimationClipExist", _m_Anim_IsAnimationClipExist);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_CallAnimationClipEvent", _m_Anim_CallAnimationClipEvent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetSpeed", _m_Anim_SetSpeed);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetAnimationController", _m_Anim_SetAnimationController);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetAnimationControllerEx", _m_Anim_SetAnimationControllerEx);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_GetAnimationController", _m_Anim_GetAnimationController);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetUpdateMode", _m_Anim_SetUpdateMode);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetAnimUpdate", _m_Anim_SetAnimUpdate);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_PlayAnim", _m_Anim_PlayAnim);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_LoadAnimationClipQueueAdd", _m_Anim_LoadAnimationClipQueueAdd);
			// LoadAnimatonClip does not use the Anim_ prefix of its neighbours, and scripts must
			// use this exact key. Adding a second key for the same handler would take another
			// RegisterFunc call and raise the method count to 174.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadAnimatonClip", _m_LoadAnimatonClip);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_GetAnimatorNameType", _m_Anim_GetAnimatorNameType);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_Set", _m_Anim_Set);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_SetUpdateTime", _m_Anim_SetUpdateTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_Play", _m_Anim_Play);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_Stop", _m_Anim_Stop);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Anim_Reset", _m_Anim_Reset);
			// OnXCullingVisible, OnXCullingDistance and CullGroup_Update sit in the method table
			// like any other entry, so Lua can call them directly. This registration places no
			// restriction on who calls them.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnXCullingVisible", _m_OnXCullingVisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "OnXCullingDistance", _m_OnXCullingDistance);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CullGroup_Update", _m_CullGroup_Update);
			// Keys are case-sensitive Lua strings, so try_on_doubleMountEnter and
			// set_doubleMountExit must be written with exactly this lower-case spelling. A call
			// spelled with different capitals finds no entry.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "try_on_doubleMountEnter", _m_try_on_doubleMountEnter);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "set_doubleMountExit", _m_set_doubleMountExit);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "HotRadius_SetRadius", _m_HotRadius_SetRadius);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "DirLimit_Actived", _m_DirLimit_Actived);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "StopAllMotion", _m_StopAllMotion);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Motion_DoTweenPosition", _m_Motion_DoTweenPosition);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Motion_CurvePosition", _m_Motion_CurvePosition);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Motion_Curve_FollowTarget", _m_Motion_Curve_FollowTarget);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "InitJumpOnTriggerEnterEvent", _m_InitJumpOnTriggerEnterEvent);
			// Each Move_ key is distinct, including Move_HVZ and Move_UpdateVHZ with their
			// differing letter order. A script that swaps the letters looks up a key that does not
			// exist.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_HV", _m_Move_HV);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_PathPoint", _m_Move_PathPoint);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_NavMeshPath", _m_Move_NavMeshPath);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_NavMeshFind", _m_Move_NavMeshFind);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_Pause", _m_Move_Pause);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_Stop", _m_Move_Stop);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_StopRotaction", _m_Move_StopRotaction);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Check3DEnvState", _m_Check3DEnvState);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "UpdateStateType", _m_UpdateStateType);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_HVZ", _m_Move_HVZ);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_UpdateVHZ", _m_Move_UpdateVHZ);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_Find3D", _m_Move_Find3D);
			// State_OnChange and Estate_Release have different prefixes, and the prefix is part of
			// the key, so each must be called exactly as spelled here.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "State_OnChange", _m_State_OnChange);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Estate_Release", _m_Estate_Release);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveFollow_SetTarget", _m_MoveFollow_SetTarget);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveFollow_SetFollowOffset", _m_MoveFollow_SetFollowOffset);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveFollow_Stop", _m_MoveFollow_Stop);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveFollow_StopImmediate", _m_MoveFollow_StopImmediate);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveFollow_RestStartTime", _m_MoveFollow_RestStartTime);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveFollow_SetUseFloorHeight", _m_MoveFollow_SetUseFloorHeight);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_Jump", _m_Move_Jump);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Jump_StateChange", _m_Jump_StateChange);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "UpdateDirection", _m_UpdateDirection);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Jump_SynChangeRotateDir", _m_Jump_SynChangeRotateDir);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Jump_ModifyPosError", _m_Jump_ModifyPosError);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_CurveJump", _m_Move_CurveJump);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Curve_StateChange", _m_Curve_StateChange);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SetAttachTarget", _m_Move_SetAttachTarget);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SyncSrvPointTagPlayer", _m_Move_SyncSrvPointTagPlayer);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SyncSrvPoint", _m_Move_SyncSrvPoint);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SyncSrvNextPoint", _m_Move_SyncSrvNextPoint);
			// Each Move_Send and Jump_Send key maps to its own handler, and none is registered as
			// an alias of another. Changing one entry leaves the others untouched.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendCurPos2Server", _m_Move_SendCurPos2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendCurDirAndPos2Server", _m_Move_SendCurDirAndPos2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendCurDirAndPos2ServerImmediate", _m_Move_SendCurDirAndPos2ServerImmediate);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendCurDirAndPos2ServerImmediateEX", _m_Move_SendCurDirAndPos2ServerImmediateEX);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendNextPathPoint2Server", _m_Move_SendNextPathPoint2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendPos2Server", _m_Move_SendPos2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendDirction2Server", _m_Move_SendDirction2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendNextPathPointSync2Server", _m_Move_SendNextPathPointSync2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Move_SendPos2ServerOtherEntity", _m_Move_SendPos2ServerOtherEntity);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Jump_SendPos2Server", _m_Jump_SendPos2Server);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Jump_SendCurDir2Server", _m_Jump_SendCurDir2Server);
			// The Skin_ and MeshSkin_ entries are instance methods, so with colon syntax the
			// entity is passed as the receiver. A dot call such as entity.Skin_SetFade(x) puts x
			// in the receiver slot instead.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_CreateAvatar", _m_Skin_CreateAvatar);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetAvatarPart", _m_Skin_SetAvatarPart);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_UpdateAvatarPart_ParentConstraint", _m_Skin_UpdateAvatarPart_ParentConstraint);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetAvatarPartScale", _m_Skin_SetAvatarPartScale);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetAvatarPartPosition", _m_Skin_SetAvatarPartPosition);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetAvatarPartVisible", _m_Skin_SetAvatarPartVisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetBodyColors", _m_Skin_SetBodyColors);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetHairColor", _m_Skin_SetHairColor);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_ClearHairColor", _m_Skin_ClearHairColor);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetHitColor", _m_Skin_SetHitColor);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetFade", _m_Skin_SetFade);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetDissolve", _m_Skin_SetDissolve);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetFrozen", _m_Skin_SetFrozen);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetFrozen2", _m_Skin_SetFrozen2);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_ClearFrozen2", _m_Skin_ClearFrozen2);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetParalysis", _m_Skin_SetParalysis);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetInvisible", _m_Skin_SetInvisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "MeshSkin_SetInvisible", _m_MeshSkin_SetInvisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetOutLine", _m_Skin_SetOutLine);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetPerspective", _m_Skin_SetPerspective);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetFresnel", _m_Skin_SetFresnel);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetShining", _m_Skin_SetShining);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetFurQuality", _m_Skin_SetFurQuality);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetLightCamerDir", _m_Skin_SetLightCamerDir);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetAvatarBoneEffect", _m_Skin_SetAvatarBoneEffect);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetAVatarBoneEffectVisible", _m_Skin_SetAVatarBoneEffectVisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetColliderRadiusScaling", _m_Skin_SetColliderRadiusScaling);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetColliderRadiusScalingNotMultiply", _m_Skin_SetColliderRadiusScalingNotMultiply);
			// GetProjBornEntity sits among the Skin_ entries without that prefix. Its position
			// within the block has no effect on lookup.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetProjBornEntity", _m_GetProjBornEntity);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_Clear", _m_Skin_Clear);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_UpdateAvatarCulling", _m_Skin_UpdateAvatarCulling);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_UpdateAvatarQuality", _m_Skin_UpdateAvatarQuality);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Skin_SetDecorateQuality", _m_Skin_SetDecorateQuality);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Tween_FaceToTarget", _m_Tween_FaceToTarget);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Tween_SetAngle", _m_Tween_SetAngle);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Tween_SetScale", _m_Tween_SetScale);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Tween_FaceToTargetPoint", _m_Tween_FaceToTargetPoint);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Tween_FaceToEntity", _m_Tween_FaceToEntity);
			// Utility_SetPartColliderEnalbed and Utility_DestoryPartComponent are the exact keys
			// scripts must write. Changing either spelling here requires the same change in every
			// script that calls it.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_SetPartColliderEnalbed", _m_Utility_SetPartColliderEnalbed);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_IsPartExist", _m_Utility_IsPartExist);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_IsPartVisible", _m_Utility_IsPartVisible);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_SyncColliderByPart", _m_Utility_SyncColliderByPart);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_GetMainSkinRadius", _m_Utility_GetMainSkinRadius);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_GetSkinRadiusByPart", _m_Utility_GetSkinRadiusByPart);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_SyncHotRadiusByPart", _m_Utility_SyncHotRadiusByPart);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_GetPartByType", _m_Utility_GetPartByType);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_GetBoneByPart", _m_Utility_GetBoneByPart);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_GetBoneByPartEx", _m_Utility_GetBoneByPartEx);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_DestoryPartComponent", _m_Utility_DestoryPartComponent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_TryGetPartComponent", _m_Utility_TryGetPartComponent);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_SetPartMaterial", _m_Utility_SetPartMaterial);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_SetPartShadow", _m_Utility_SetPartShadow);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Utility_Distance", _m_Utility_Distance);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Zone_OnZoneArea", _m_Zone_OnZoneArea);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Zone_SetAreaActived", _m_Zone_SetAreaActived);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Zone_SetAreaActived2", _m_Zone_SetAreaActived2);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Zone_IsContainsType", _m_Zone_IsContainsType);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Zone_IsContainsName", _m_Zone_IsContainsName);
			// Zone_Release is the last METHOD_IDX entry. The 173 passed as the method count covers
			// everything from SetBaseData through here.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "Zone_Release", _m_Zone_Release);
			
			
			// GETTER_IDX entries make field syntax work on instances: reading
			// entity.entityMonoBehaviour runs this getter handler. The result is produced by the
			// handler on each read, not stored as a field of a Lua table.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityMonoBehaviour", _g_get_entityMonoBehaviour);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityTargetDraw", _g_get_entityTargetDraw);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityName", _g_get_entityName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "visibleTag", _g_get_visibleTag);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "visiblePriority", _g_get_visiblePriority);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "visibleHUDPriority", _g_get_visibleHUDPriority);
            // gameObject and transform, like entityMonoBehaviour, entityId and entityType, have a
            // getter but no SETTER_IDX entry. This registration therefore gives Lua read access
            // only. Of the 96 getters, 35 have no setter with the same key.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "gameObject", _g_get_gameObject);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "transform", _g_get_transform);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "releaseTime", _g_get_releaseTime);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveSpeed", _g_get_moveSpeed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityId", _g_get_entityId);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "entityType", _g_get_entityType);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "volumeRadius", _g_get_volumeRadius);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isLateUpdateEnabled", _g_get_isLateUpdateEnabled);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "standBlendTreeIdx", _g_get_standBlendTreeIdx);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "runBlendTreeIdx", _g_get_runBlendTreeIdx);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "crossBool", _g_get_crossBool);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "runAnimationSpeed", _g_get_runAnimationSpeed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "recorderStopTime", _g_get_recorderStopTime);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "cullingGroupEnabled", _g_get_cullingGroupEnabled);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "cullingGroup", _g_get_cullingGroup);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "cullingRadius", _g_get_cullingRadius);
            // cullingGroupEnabled, cullingGroup and cullingRadius also appear among the setters.
            // cullingVisible and cullingLod do not, so scripts can assign the first three with
            // field syntax but can only read the last two.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "cullingVisible", _g_get_cullingVisible);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "cullingLod", _g_get_cullingLod);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isUseHeadLook", _g_get_isUseHeadLook);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "headLookCompelte", _g_get_headLookCompelte);
            // hotRadius has no setter entry, so it cannot be assigned with field syntax. The
            // method key HotRadius_SetRadius is registered separately. autoSyncBodyHotRadius, next
            // to it, is writable.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "hotRadius", _g_get_hotRadius);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "autoSyncBodyHotRadius", _g_get_autoSyncBodyHotRadius);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "joystickEnabled", _g_get_joystickEnabled);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveDirLimit", _g_get_moveDirLimit);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveDirH", _g_get_moveDirH);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveDirV", _g_get_moveDirV);
            // tweener, isMotioning, curveMotion, moveing and jumping are read-only from Lua here.
            // Scripts can inspect them, but an assignment through field syntax has no setter to
            // reach.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "tweener", _g_get_tweener);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isMotioning", _g_get_isMotioning);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Motion_isGround", _g_get_Motion_isGround);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "curveMotion", _g_get_curveMotion);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveing", _g_get_moveing);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "pauseMove", _g_get_pauseMove);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "csharpCtrlAnim", _g_get_csharpCtrlAnim);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "movecallLevel", _g_get_movecallLevel);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "rotactionSpeed", _g_get_rotactionSpeed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveCharacterController", _g_get_moveCharacterController);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "useGroundNormal", _g_get_useGroundNormal);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "curEnvstate", _g_get_curEnvstate);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "lastEnvstate", _g_get_lastEnvstate);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "useAxisYMove", _g_get_useAxisYMove);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "move_AxisY_Vector3", _g_get_move_AxisY_Vector3);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_FollowRayHitWall", _g_get_m_FollowRayHitWall);
            // CurrentJumpState starts with a capital letter, unlike most neighbouring keys.
            // Because keys are case-sensitive, entity.currentJumpState finds nothing.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "CurrentJumpState", _g_get_CurrentJumpState);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "jumping", _g_get_jumping);
            // onCreateEventCall and onPartChangeEventCall are instance-level and also have
            // setters. They are registered apart from the class-level onCreateEvent and
            // onPartChangeEvent, so a write to one of these goes through the receiver entity
            // rather than the class.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onCreateEventCall", _g_get_onCreateEventCall);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPartChangeEventCall", _g_get_onPartChangeEventCall);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "collider", _g_get_collider);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinNode", _g_get_skinNode);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mainAvatar", _g_get_mainAvatar);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "sparedAvatar", _g_get_sparedAvatar);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "simpleShadow", _g_get_simpleShadow);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinCapsuleCollider", _g_get_skinCapsuleCollider);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "springManager", _g_get_springManager);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinInitialized", _g_get_skinInitialized);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinInitFrameCount", _g_get_skinInitFrameCount);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mMeshRendererOutline", _g_get_mMeshRendererOutline);
            // Each avatar quality and culling key has both a getter and a setter entry. The two
            // groups list them in the same order, which makes it easy to check that each readable
            // key is also writable, though lookup itself ignores order.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarSkinQualityLevel", _g_get_avatarSkinQualityLevel);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarMountMaterialQualityLevel", _g_get_avatarMountMaterialQualityLevel);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarMountFurQualityIndex", _g_get_avatarMountFurQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarEffectQualityIndex", _g_get_avatarEffectQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarEffectQualityCullingIndex", _g_get_avatarEffectQualityCullingIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarEffectQualityCullingQuailty", _g_get_avatarEffectQualityCullingQuailty);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarMaterialQualityIndex", _g_get_avatarMaterialQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarShadowQualityIndex", _g_get_avatarShadowQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarCullingIndex", _g_get_avatarCullingIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "shadowVisible", _g_get_shadowVisible);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarAnimatorCullingIndex", _g_get_avatarAnimatorCullingIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarSpringBoneQualityIndex", _g_get_avatarSpringBoneQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarFurMaterialQualityIndex", _g_get_avatarFurMaterialQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "avatarHairMaterialQualityIndex", _g_get_avatarHairMaterialQualityIndex);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "doubleMountBoneName", _g_get_doubleMountBoneName);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onJoystickEvent", _g_get_onJoystickEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveSendInterval", _g_get_moveSendInterval);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveSendPathInterval", _g_get_moveSendPathInterval);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isCheck3D", _g_get_isCheck3D);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isCheckWater", _g_get_isCheckWater);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isCheckFly", _g_get_isCheckFly);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "flyGoDown", _g_get_flyGoDown);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isMinFlyHeight", _g_get_isMinFlyHeight);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveMoveingUD", _g_get_moveMoveingUD);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "move_Special", _g_get_move_Special);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_MoveFollow_Speed", _g_get_m_MoveFollow_Speed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_FollowSafeDis", _g_get_m_FollowSafeDis);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_FollowStopRotateDis", _g_get_m_FollowStopRotateDis);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_Follow_wallJumMinDistance", _g_get_m_Follow_wallJumMinDistance);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "m_Follow_SpeedScale", _g_get_m_Follow_SpeedScale);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinLeaveClearTime", _g_get_skinLeaveClearTime);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "skinLeaveTime", _g_get_skinLeaveTime);
            // colliderInitialized appears among the setters as well as the getters.
            // skinInitialized and skinInitFrameCount have getters only.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "colliderInitialized", _g_get_colliderInitialized);
            // shadowCullingDistance is the 96th getter, matching the getter count given to
            // BeginObjectRegister.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "shadowCullingDistance", _g_get_shadowCullingDistance);
            
			// SETTER_IDX entries handle assignment: entity.entityName = value runs this setter
			// handler. The value is not kept in a Lua table, so a later read goes back through the
			// getter. Every one of the 61 setter keys also has a getter.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "entityName", _s_set_entityName);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "visiblePriority", _s_set_visiblePriority);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "visibleHUDPriority", _s_set_visibleHUDPriority);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveSpeed", _s_set_moveSpeed);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "volumeRadius", _s_set_volumeRadius);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "runAnimationSpeed", _s_set_runAnimationSpeed);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "recorderStopTime", _s_set_recorderStopTime);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "cullingGroupEnabled", _s_set_cullingGroupEnabled);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "cullingGroup", _s_set_cullingGroup);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "cullingRadius", _s_set_cullingRadius);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isUseHeadLook", _s_set_isUseHeadLook);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "autoSyncBodyHotRadius", _s_set_autoSyncBodyHotRadius);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "joystickEnabled", _s_set_joystickEnabled);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveDirLimit", _s_set_moveDirLimit);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveDirH", _s_set_moveDirH);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveDirV", _s_set_moveDirV);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "csharpCtrlAnim", _s_set_csharpCtrlAnim);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "movecallLevel", _s_set_movecallLevel);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "rotactionSpeed", _s_set_rotactionSpeed);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "useGroundNormal", _s_set_useGroundNormal);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "curEnvstate", _s_set_curEnvstate);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "lastEnvstate", _s_set_lastEnvstate);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "useAxisYMove", _s_set_useAxisYMove);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "move_AxisY_Vector3", _s_set_move_AxisY_Vector3);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_FollowRayHitWall", _s_set_m_FollowRayHitWall);
            // Assigning to onCreateEventCall or onPartChangeEventCall from Lua goes through these
            // setter handlers, which receive the value from the Lua stack.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onCreateEventCall", _s_set_onCreateEventCall);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPartChangeEventCall", _s_set_onPartChangeEventCall);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarSkinQualityLevel", _s_set_avatarSkinQualityLevel);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarMountMaterialQualityLevel", _s_set_avatarMountMaterialQualityLevel);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarMountFurQualityIndex", _s_set_avatarMountFurQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarEffectQualityIndex", _s_set_avatarEffectQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarEffectQualityCullingIndex", _s_set_avatarEffectQualityCullingIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarEffectQualityCullingQuailty", _s_set_avatarEffectQualityCullingQuailty);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarMaterialQualityIndex", _s_set_avatarMaterialQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarShadowQualityIndex", _s_set_avatarShadowQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarCullingIndex", _s_set_avatarCullingIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "shadowVisible", _s_set_shadowVisible);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarAnimatorCullingIndex", _s_set_avatarAnimatorCullingIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarSpringBoneQualityIndex", _s_set_avatarSpringBoneQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarFurMaterialQualityIndex", _s_set_avatarFurMaterialQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "avatarHairMaterialQualityIndex", _s_set_avatarHairMaterialQualityIndex);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "doubleMountBoneName", _s_set_doubleMountBoneName);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onJoystickEvent", _s_set_onJoystickEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveSendInterval", _s_set_moveSendInterval);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveSendPathInterval", _s_set_moveSendPathInterval);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isCheck3D", _s_set_isCheck3D);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isCheckWater", _s_set_isCheckWater);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isCheckFly", _s_set_isCheckFly);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "flyGoDown", _s_set_flyGoDown);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isMinFlyHeight", _s_set_isMinFlyHeight);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveMoveingUD", _s_set_moveMoveingUD);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "move_Special", _s_set_move_Special);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_MoveFollow_Speed", _s_set_m_MoveFollow_Speed);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_FollowSafeDis", _s_set_m_FollowSafeDis);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_FollowStopRotateDis", _s_set_m_FollowStopRotateDis);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_Follow_wallJumMinDistance", _s_set_m_Follow_wallJumMinDistance);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "m_Follow_SpeedScale", _s_set_m_Follow_SpeedScale);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "skinLeaveClearTime", _s_set_skinLeaveClearTime);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "skinLeaveTime", _s_set_skinLeaveTime);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "colliderInitialized", _s_set_colliderInitialized);
            // shadowCullingDistance is the last of the 61 setters counted in BeginObjectRegister.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "shadowCullingDistance", _s_set_shadowCullingDistance);
            
			// Closes the instance phase and pops its working tables, which must happen before the
			// class phase reuses the same relative stack positions. The null arguments supply no
			// custom C# indexer, new-indexer, base type or array indexer hooks for this type.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Starts the class phase. __CreateInstance is the creator callback Lua reaches by
		    // calling the class table like a function. The last two counts, 25 and 25, match the
		    // class-level getters and setters below. The first count, 7, presizes the class table,
		    // which receives the six constants registered next.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 7, 25, 25);
			// RegisterObject pushes each float through the translator and stores it as a plain
			// field of the class table, so Lua reads it through the class without calling a
			// getter. None of these names has a setter entry.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "MOVE_SERVER_TAG_BEGIN_HV", -9999f);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "MOVE_SERVER_TAG_END_HV", -9998f);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "MOVE_SERVER_TAG_POS_IMMEDIATE", -9988f);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "MOVE_SERVER_TAG_POS_IMMEDIATE_EX", -9959f);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "MOVE_SERVER_TAG_POS_NEXT", -9979f);
			// JUMP_SERVER_TAG_DIR_CURRENT is the sixth and last constant. Each value is a literal
			// in this registration, so Lua reads exactly the number written here.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "JUMP_SERVER_TAG_DIR_CURRENT", -9969f);			
			
			
			// In this phase, GETTER_IDX and SETTER_IDX reach the class-level getter and setter
			// tables pushed by BeginClassRegister, because the index constants are relative stack
			// positions. These keys are therefore read through the class, not through an entity
			// instance. Moving any of them above EndObjectRegister would put them in the instance
			// tables instead.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "onVisibleEvent", _g_get_onVisibleEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onAnimationClipEvent", _g_get_onAnimationClipEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onMoveEvent", _g_get_onMoveEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onJumpEvent", _g_get_onJumpEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onJumpStateChange", _g_get_onJumpStateChange);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onHighJump", _g_get_onHighJump);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onContactJumpTrigger", _g_get_onContactJumpTrigger);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onCurveAnimaStepChange", _g_get_onCurveAnimaStepChange);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onCreateEvent", _g_get_onCreateEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onDestroyEvent", _g_get_onDestroyEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPartChangeEvent", _g_get_onPartChangeEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onPartParticleChangeEvent", _g_get_onPartParticleChangeEvent);
            // playerType and AutoTaskRobotType are class-level entries with setters, so writes go
            // through the class rather than any single entity. IsPlayer and IsAutoTaskRobot are
            // separate instance method keys.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "playerType", _g_get_playerType);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "AutoTaskRobotType", _g_get_AutoTaskRobotType);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "hotRadiusMaxCount", _g_get_hotRadiusMaxCount);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "moveTimeOut", _g_get_moveTimeOut);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "addMoveOffset", _g_get_addMoveOffset);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onEnvStateChangeEvent", _g_get_onEnvStateChangeEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onMinFlyHeightEvent", _g_get_onMinFlyHeightEvent);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onCanDivingEvent", _g_get_onCanDivingEvent);
            // upWaterDis, upFloorDis, downWaterDis and wallJumMinDistance are class-level keys.
            // m_Follow_wallJumMinDistance is a separate instance-level key, and the two names are
            // registered independently.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "upWaterDis", _g_get_upWaterDis);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "upFloorDis", _g_get_upFloorDis);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "downWaterDis", _g_get_downWaterDis);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "wallJumMinDistance", _g_get_wallJumMinDistance);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onZoneAreaEvent", _g_get_onZoneAreaEvent);
			
			// There are 25 class-level setters, one for each class-level getter above and in the
			// same order, so every class-level key Lua can read it can also assign.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "onVisibleEvent", _s_set_onVisibleEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onAnimationClipEvent", _s_set_onAnimationClipEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onMoveEvent", _s_set_onMoveEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onJumpEvent", _s_set_onJumpEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onJumpStateChange", _s_set_onJumpStateChange);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onHighJump", _s_set_onHighJump);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onContactJumpTrigger", _s_set_onContactJumpTrigger);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onCurveAnimaStepChange", _s_set_onCurveAnimaStepChange);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onCreateEvent", _s_set_onCreateEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onDestroyEvent", _s_set_onDestroyEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPartChangeEvent", _s_set_onPartChangeEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onPartParticleChangeEvent", _s_set_onPartParticleChangeEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "playerType", _s_set_playerType);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "AutoTaskRobotType", _s_set_AutoTaskRobotType);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "hotRadiusMaxCount", _s_set_hotRadiusMaxCount);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "moveTimeOut", _s_set_moveTimeOut);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "addMoveOffset", _s_set_addMoveOffset);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onEnvStateChangeEvent", _s_set_onEnvStateChangeEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onMinFlyHeightEvent", _s_set_onMinFlyHeightEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onCanDivingEvent", _s_set_onCanDivingEvent);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "upWaterDis", _s_set_upWaterDis);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "upFloorDis", _s_set_upFloorDis);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "downWaterDis", _s_set_downWaterDis);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "wallJumMinDistance", _s_set_wallJumMinDistance);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onZoneAreaEvent", _s_set_onZoneAreaEvent);
            
			// Closes the class phase and pops the working tables pushed by BeginClassRegister.
			// Without it those tables would stay on the Lua stack after __Register returns.
			Utils.EndClassRegister(type, L, translator);
		}
	}
}
