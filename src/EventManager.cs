/*
 * Two static events, level success and level load, can be raised through either instance method or
 * through the static TriggerEvent with an enum value. Each path logs in debug builds and skips the
 * call when nobody has subscribed. Because the events are static, handlers are shared by every
 * caller.
 */
using UnityEngine;

public class EventManager {
    // Event definition
    public enum EVENT {
        LEVEL_SUCCESS,
        LEVEL_LOAD
    }

    public delegate void LevelSuccessEvent();

    public static event LevelSuccessEvent levelSuccessEvent;

    public void CallEvent_levelSuccessEvent() {
        if (Debug.isDebugBuild) {
            Debug.Log("EventManager - CallEvent_levelSuccessEvent");
        }

        // An event with no subscribers is null; invoking it without this check would throw.
        if (levelSuccessEvent != null) {
            levelSuccessEvent();
        }
    }

    public delegate void LevelLoadEvent();

    public static event LevelLoadEvent levelLoadEvent;

    public void CallEvent_levelLoadEvent() {
        if (Debug.isDebugBuild) {
            Debug.Log("EventManager - CallEvent_levelLoadEvent");
        }

        if (levelLoadEvent != null) {
            levelLoadEvent();
        }
    }

    public static void TriggerEvent(EVENT evt) {
        if (Debug.isDebugBuild) {
            Debug.Log("EventManager - TriggerEvent : "+evt);
        }

        // Each enum value raises its matching static event; a value with no case does nothing.
        switch (evt) {
            case EVENT.LEVEL_SUCCESS:
                if (levelSuccessEvent != null) {
                    levelSuccessEvent();
                }
                break;
            case EVENT.LEVEL_LOAD:
                if (levelLoadEvent != null) {
                    levelLoadEvent();
                }
                break;
        }
    }
}
