/*
 * Declares an empty subclass of Scenery, so all behaviour comes from Scenery.
 */
using LanvoRix;
using UnityEngine;

public class PELNEZAScenery : Scenery {
}
