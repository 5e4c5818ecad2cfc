/*
 * Concrete tee type whose own class gives it a separate singleton instance.
 */
using UnityEngine;

public class LongTee : Tee<LongTee>
{
}
