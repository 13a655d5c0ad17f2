/*
 * Encrypts and decrypts public string properties marked with EncryptedAttribute using AES with one
 * fixed key and IV. Before a save it replaces each non-empty marked value on added or modified
 * entities with Base64 ciphertext and records the plaintext for that context. After the save
 * succeeds or fails, it writes the plaintext back so the in-memory entities stay readable. When EF
 * materializes an entity from a query, it decrypts the marked values in place. Property lists are
 * cached per type and shared by all instances.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

using Lorrerex.Enterprise.Epayroll.IRAS.Infrastructure.Persistence.Interceptors;

public sealed class SymmetricKeyInterceptor : SaveChangesInterceptor, IMaterializationInterceptor
{
    private readonly byte[] _key;
    private readonly byte[] _iv;

    /// <summary>
    /// Static, so every interceptor instance shares one reflection result per entity type.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _encryptedPropsCache = new();

    /// <summary>
    /// Holds each context's plaintexts from SavingChanges until SavedChanges or SaveChangesFailed;
    /// the weak table does not keep a context alive.
    /// </summary>
    private static readonly ConditionalWeakTable<DbContext, List<(EntityEntry Entry, PropertyInfo Prop, string Plain)>> _pendingPlain = new();

    public SymmetricKeyInterceptor(string base64Key, string base64Iv)
    {
        if (string.IsNullOrWhiteSpace(base64Key)) throw new ArgumentNullException(nameof(base64Key));
        if (string.IsNullOrWhiteSpace(base64Iv)) throw new ArgumentNullException(nameof(base64Iv));

        // Invalid Base64 throws FormatException here; a key or IV of the wrong length for AES
        // fails only later, when Encrypt or Decrypt assigns it.
        _key = Convert.FromBase64String(base64Key);
        _iv = Convert.FromBase64String(base64Iv);
    }

    public override InterceptionResult<int> SavingChanges(DbContextEventData eventData, InterceptionResult<int> result)
    {
        var context = eventData.Context;
        if (context == null) return base.SavingChanges(eventData, result);

        // Only Added and Modified entries are encrypted; deleted and unchanged entities are left
        // alone.
        var entries = context.ChangeTracker.Entries().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified);
        var pending = new List<(EntityEntry Entry, PropertyInfo Prop, string Plain)>();

        foreach (EntityEntry entry in entries)
        {
            object entity = entry.Entity;
            if (entity == null) continue;

            Type entityType = entity.GetType();
            PropertyInfo[] encryptedProps = GetEncryptedStringProperties(entityType);
            if (encryptedProps.Length == 0) continue; // Skip reflection if none

            foreach (PropertyInfo prop in encryptedProps)
            {
                string? plain = (string?)prop.GetValue(entity);
                // Null and empty values are neither encrypted nor recorded, so they are saved as
                // they are.
                if (!string.IsNullOrEmpty(plain))
                {
                    string cipher = Encrypt(plain);
                    prop.SetValue(entity, cipher);
                    // The entry, property and plaintext are kept so the restore step can put back
                    // exactly what was replaced.
                    pending.Add((entry, prop, plain));
                }
            }
        }

        // AddOrUpdate replaces any list left from an earlier save on the same context.
        _pendingPlain.AddOrUpdate(context, pending);
        return base.SavingChanges(eventData, result);
    }

    public override ValueTask<InterceptionResult<int>> SavingChangesAsync(DbContextEventData eventData, InterceptionResult<int> result, CancellationToken cancellationToken = default)
    {
        // Encryption is CPU-only, so the async hook runs the sync logic and wraps its result.
        return new ValueTask<InterceptionResult<int>>(SavingChanges(eventData, result));
    }

    public override int SavedChanges(SaveChangesCompletedEventData eventData, int result)
    {
        // true allows original values to be reset after a successful save.
        RestorePlainText(eventData.Context, true);
        return base.SavedChanges(eventData, result);
    }

    public override ValueTask<int> SavedChangesAsync(SaveChangesCompletedEventData eventData, int result, CancellationToken cancellationToken = default)
    {
        RestorePlainText(eventData.Context, true);
        return base.SavedChangesAsync(eventData, result, cancellationToken);
    }

    public override void SaveChangesFailed(DbContextErrorEventData eventData)
    {
        // false restores the plaintext only, leaving original values as they were.
        RestorePlainText(eventData.Context, false);
        base.SaveChangesFailed(eventData);
    }

    public override Task SaveChangesFailedAsync(DbContextErrorEventData eventData, CancellationToken cancellationToken = default)
    {
        RestorePlainText(eventData.Context, false);
        return base.SaveChangesFailedAsync(eventData, cancellationToken);
    }

    private static void RestorePlainText(DbContext? context, bool saved)
    {
        if (context == null || !_pendingPlain.TryGetValue(context, out var pending)) return;
        // The list is removed first, so a later save on the same context starts empty.
        _pendingPlain.Remove(context);

        foreach (var (entry, prop, plain) in pending)
        {
            prop.SetValue(entry.Entity, plain);
            // After a successful save the tracked original value is the ciphertext; setting it to
            // the plaintext keeps the entry Unchanged instead of having the next save treat it as
            // modified.
            if (saved && entry.State == EntityState.Unchanged) entry.Property(prop.Name).OriginalValue = plain;
        }
    }

    /// <summary>
    /// EF calls this after populating a queried entity, so each marked property holds the stored
    /// ciphertext at this point.
    /// </summary>
    public object InitializedInstance(MaterializationInterceptionData materializationData, object entity)
    {
        if (entity == null) return entity;

        Type entityType = entity.GetType();
        PropertyInfo[] encryptedProps = GetEncryptedStringProperties(entityType);
        if (encryptedProps.Length == 0) return entity;

        foreach (PropertyInfo prop in encryptedProps)
        {
            string? cipher = (string?)prop.GetValue(entity);
            if (!string.IsNullOrEmpty(cipher))
            {
                try
                {
                    string plain = Decrypt(cipher);
                    prop.SetValue(entity, plain);
                }
                catch
                {
                    // Skip decryption if invalid format / not encrypted
                }
            }
        }

        return entity;
    }

    private static PropertyInfo[] GetEncryptedStringProperties(Type type)
    {
        // Types with no marked properties cache an empty array, so later calls skip reflection.
        return _encryptedPropsCache.GetOrAdd(type, t =>
            t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
             .Where(p => p.PropertyType == typeof(string) && Attribute.IsDefined(p, typeof(EncryptedAttribute)))
             .ToArray());
    }

    private string Encrypt(string plainText)
    {
        using Aes aes = Aes.Create();
        aes.Key = _key;
        aes.IV = _iv;

        using MemoryStream ms = new();
        using CryptoStream cs = new(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
        // The writer is disposed before ToArray so the CryptoStream writes its final padded block;
        // without that, the last block would be missing from the output.
        using (StreamWriter writer = new(cs, Encoding.UTF8)) writer.Write(plainText);

        // With the default PKCS7 padding, a 5-byte UTF-8 value pads to one 16-byte block and comes
        // out as 24 Base64 characters.
        return Convert.ToBase64String(ms.ToArray());
    }

    private string Decrypt(string cipherText)
    {
        // Text that is not Base64 throws FormatException here, and InitializedInstance catches it.
        byte[] bytes = Convert.FromBase64String(cipherText);
        using Aes aes = Aes.Create();
        aes.Key = _key;
        aes.IV = _iv;

        using MemoryStream ms = new(bytes);
        using CryptoStream cs = new(ms, aes.CreateDecryptor(), CryptoStreamMode.Read);
        using StreamReader reader = new(cs, Encoding.UTF8);
        // A wrong key, or padding that does not match, throws CryptographicException during this
        // read.
        return reader.ReadToEnd();
    }
}
