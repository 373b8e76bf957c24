/*
 * Base action callback whose Run ignores its type, id and payload.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class ActionListener : object
{
    public virtual void Run(int actType, int actId, System.Object obj) {}


}
