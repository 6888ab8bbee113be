/*
 * Defines DataSource as a plain class with no fields, properties or methods.
 */
using UnityEngine;

public class DataSource {
}
