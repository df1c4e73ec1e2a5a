using UnityEngine;

public static class UtilityData {
    public static Transform playerTransform;
}
