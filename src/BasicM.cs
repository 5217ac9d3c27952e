/*
 * A gathering monkey that runs the inherited mining cycle unchanged.
 */
using UnityEngine;

public class BasicM : GatheringMonkey
{

}
