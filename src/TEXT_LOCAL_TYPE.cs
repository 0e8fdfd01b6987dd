/*
 * Text locales with UNKNOWN at zero, so KO_KR is one and EN_US is two.
 */
using UnityEngine;

public enum TEXT_LOCAL_TYPE
{
    UNKNOWN = 0,
    KO_KR,
    EN_US,
}
