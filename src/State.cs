/*
 * Declares the five game states as one enum, from Menu through TimeStopped.
 */
using UnityEngine;

public enum State {Menu, Play, GameOver, Talk, TimeStopped}
