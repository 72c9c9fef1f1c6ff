/*
 * Declares an empty MonoBehaviour that has no fields or methods.
 */
using UnityEngine;
using System.Security.Cryptography;

public class Base64EncodeDecode : MonoBehaviour
{
}
