/*
 * A Block subtype with no members of its own.
 */
using UnityEngine;

public class GenBlock : Block
{

}
