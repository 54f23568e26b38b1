/*
 * Makes a bomb whose child button press calls Broke on its Destructible. Activate locks dragging
 * and removes the bomb from the base class's activableInScene list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropBombBehaviour : BaseItemBehaviour
{
   private ButtonBehaviour buttonBehaviour;
   
   protected override void Activate()
   {
      DragItemBehaviour.IsDraggable = false;
   
      if (activableInScene.Contains(this))
      {
         activableInScene.Remove(this);
      }
   }
   
   protected override void Awake()
   {
      base.Awake();
   
      buttonBehaviour = GetComponentInChildren<ButtonBehaviour>();
      buttonBehaviour.onPressedEvent += GetComponent<Destructible>().Broke;
   }
}
