using UnityEngine;

/// <summary>
/// Reports that obj was switched on or off, such as a target reached or a light lit.
/// </summary>
public delegate void GameObjectStateChange(GameObject obj, bool flag);
