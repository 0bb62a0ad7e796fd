/*
 * Exercises the cipher library directly, without the form: static and instance forms of each
 * cipher, the data objects that check and normalize their arguments, AES on strings and on files,
 * letter statistics with the English reference tables, and the shift register. Most data objects
 * take a direction first and a block size and a flag after the text. Expected values are worked by
 * hand, so a change of alphabet, padding character or ordering shows up here first.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using CiphersLibrary;
using CiphersLibrary.Ciphers;
using Xunit;

public class CiphersLibraryTests
{
    [Fact]
    public void AffineEncryptsInPaddedBlocksAndDecryptsBack()
    {
        var cipher = new AffineCipher();
        // Letters only: 12 letters in blocks of 5 make three blocks, the last filled with three
        // underscores. The expected text fits E(x) = 3·(x + 1) mod 26 with a = 0: a→D, t→I, c→J,
        // k→H.
        var encrypted = cipher.Encrypt(new AffineCipherData(CipherDataDirection.Encrypt, "Attack at dawn!", 5, true, 3, 1));
        Assert.Equal("DIIDJ HDIMD RQ___", encrypted.Ciphertext);
        // −23 and −25 reduce mod 26 to 3 and 1, so these negative parameters must give the same
        // ciphertext.
        Assert.Equal("DIIDJ HDIMD RQ___", cipher.Encrypt(new AffineCipherData(CipherDataDirection.Encrypt, "Attack at dawn!", 5, true, -23, -25)).Ciphertext);

        // Decryption returns lowercase letters, with spaces and padding gone.
        var decrypted = cipher.Decrypt(new AffineCipherData(CipherDataDirection.Decrypt, encrypted.Ciphertext, 0, false, 3, 1));
        Assert.Equal("attackatdawn", decrypted.Plaintext);
    }

    [Fact]
    public void SimpleReflectionEncryptsAndDecrypts()
    {
        // Each letter moves 13 places, its own inverse; "HELLOWORLD" is regrouped into two blocks
        // of five, and decryption returns lowercase letters only.
        Assert.Equal("URYYB JBEYQ", SimpleReflectionCipher.Encrypt("Hello World", 5, false));
        Assert.Equal("helloworld", SimpleReflectionCipher.Decrypt("URYYB JBEYQ", 0, false));
    }

    [Fact]
    public void SimpleXorEncryptsDecryptsAndDerivesTheKey()
    {
        string ciphertext = SimpleXorCipher.Encrypt("attack", "key");
        Assert.NotEqual("attack", ciphertext);
        Assert.Equal("attack", SimpleXorCipher.Decrypt(ciphertext, "key"));
        // XOR of plaintext with ciphertext gives back the key repeated to the text's length, six
        // characters here.
        Assert.Equal("keykey", SimpleXorCipher.DeriveKey("attack", ciphertext));

        var xor = new SimpleXorCipher();
        var encrypted = xor.Encrypt(new SimpleXorCipherData(CipherDataDirection.Encrypt, "attack", 0, false, "key"));
        Assert.Equal(ciphertext, encrypted.Ciphertext);
        var decrypted = xor.Decrypt(new SimpleXorCipherData(CipherDataDirection.Decrypt, ciphertext, 0, false, "key"));
        Assert.Equal("attack", decrypted.Plaintext);
        // This constructor takes plaintext and ciphertext together, with a null key, for key
        // derivation.
        var derived = xor.DeriveKey(new SimpleXorCipherData(CipherDataDirection.Encrypt, "attack", ciphertext, 0, false, null));
        Assert.Equal("keykey", derived.Key);
    }

    [Fact]
    public void EquidistantLetterSequenceHidesTheLettersAtTheInterval()
    {
        string ciphertext = EquidistantLetterSequence.Encrypt("Meet me!", 3);
        // Six letters three apart span (6 − 1)·3 + 1 = 16 characters.
        Assert.Equal(16, ciphertext.Length);
        Assert.Equal("meetme", EquidistantLetterSequence.Decrypt(ciphertext, 3));
        // No letters means nothing to hide, so the result is empty.
        Assert.Equal("", EquidistantLetterSequence.Encrypt("?!", 3));
    }

    [Fact]
    public void EquidistantLetterSequenceDataChecksIntervalAndDirection()
    {
        // The constructor drops the space from the text.
        var data = new EquidistantLetterSequenceData(CipherDataDirection.Encrypt, "a b", 0, false, 2);
        Assert.Equal("ab", data.Plaintext);
        // 1024 is the largest accepted interval; 0 and 1025 throw.
        data.Interval = 1024;
        Assert.Throws<ArgumentOutOfRangeException>(() => data.Interval = 0);
        Assert.Throws<ArgumentOutOfRangeException>(() => data.Interval = 1025);
        // 7 is not a defined direction and must be rejected.
        Assert.Throws<ArgumentOutOfRangeException>(() => new EquidistantLetterSequenceData((CipherDataDirection)7, "a", 0, false, 2));
    }

    [Fact]
    public void AesEncryptsStringsToBase64AndOnlyTheSameKeyDecrypts()
    {
        var aes = new AesCipher();
        string ciphertext = aes.Encrypt(new AesCipherData(CipherDataDirection.Encrypt, "secret text", "key", "iv", "salt"));
        // Throws unless the ciphertext is valid Base64.
        Convert.FromBase64String(ciphertext);
        Assert.Equal("secret text", new AesCipher().Decrypt(new AesCipherData(CipherDataDirection.Decrypt, ciphertext, "key", "iv", "salt")));
        // A wrong key must throw CryptographicException rather than return wrong text.
        Assert.Throws<CryptographicException>(() => aes.Decrypt(new AesCipherData(CipherDataDirection.Decrypt, ciphertext, "other", "iv", "salt")));

        // This constructor leaves out IV and salt; the same shortened form must decrypt the
        // result.
        string noIv = aes.Encrypt(new AesCipherData(CipherDataDirection.Encrypt, "secret text", "key"));
        Assert.Equal("secret text", aes.Decrypt(new AesCipherData(CipherDataDirection.Decrypt, noIv, "key")));
    }

    [Fact]
    public void AesEncryptsOneFileIntoAnotherAndBack()
    {
        // A fresh folder each run, removed with its contents in finally even when an assertion
        // fails.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        try
        {
            string plain = Path.Combine(folder, "plain.txt"), encrypted = Path.Combine(folder, "plain.enc"), back = Path.Combine(folder, "back.txt");
            File.WriteAllText(plain, "file contents");
            var aes = new AesCipher();
            // Given two paths, the data object names input and output files; encryption writes the
            // second file and returns null instead of text.
            Assert.Null(aes.Encrypt(new AesCipherData(CipherDataDirection.Encrypt, plain, encrypted, "key")));
            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(encrypted));
            aes.Decrypt(new AesCipherData(CipherDataDirection.Decrypt, encrypted, back, "key"));
            Assert.Equal("file contents", File.ReadAllText(back));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void FrequencyAnalysisCountsLettersAndFindsIndexOfCoincidenceAndPeriod()
    {
        var analysis = new FrequencyAnalysis();
        Hashtable counts = analysis.Analyze("HELLO WORLD", CipherDataCharacterSet.Alphabet);
        Assert.Equal(26, counts.Count);
        // Counts are boxed ints keyed by char, and letters absent from the text still have entries
        // of zero.
        Assert.Equal(3, counts['L']);
        Assert.Equal(0, counts['Z']);

        SortedList sorted = analysis.AnalyzeSorted("HELLO WORLD", CipherDataCharacterSet.Alphabet);
        Assert.Equal(26, sorted.Count);
        // Ordered by ascending count, so the last entry is L (3) and the one before it O (2).
        Assert.Equal('L', sorted.GetByIndex(25));
        Assert.Equal('O', sorted.GetByIndex(24));

        analysis.UpdateStatistics("Hello, world");
        Assert.Equal(8.0 / 90, analysis.IndexOfCoincidence, 9);
        // Friedman's estimate 0.027·N / ((N − 1)·IC − 0.038·N + 0.065) with N = 10 and IC = 8/90
        // gives 0.27 / (0.8 − 0.38 + 0.065) = 0.27 / 0.485.
        Assert.Equal(0.27 / 0.485, analysis.PeriodOfCiphertext, 9);
    }

    [Fact]
    public void FrequencyAnalysisCharacterSets()
    {
        var analysis = new FrequencyAnalysis();
        Hashtable counts = analysis.Analyze("AB 1 12", CipherDataCharacterSet.Alphanumeric);
        Assert.Equal(36, counts.Count);
        // Alphanumeric adds ten digits to the 26 letters; '1' occurs twice in "AB 1 12".
        Assert.Equal(2, counts['1']);
        // An undefined character set gives null, and so does the sorted analysis for the
        // alphanumeric set.
        Assert.Null(analysis.Analyze("AB", (CipherDataCharacterSet)9));
        Assert.Null(analysis.AnalyzeSorted("AB", CipherDataCharacterSet.Alphanumeric));
    }

    [Fact]
    public void EnglishFrequenciesHoldTheReferenceTables()
    {
        Assert.Equal(26, EnglishFrequencies.SingleLetterFrequencies.Count);
        // Ordered by ascending frequency, so 'e', the most frequent letter, comes last.
        Assert.Equal('e', EnglishFrequencies.SingleLetterFrequencies.GetByIndex(25));
        Assert.NotEmpty(EnglishFrequencies.Bigrams.Keys.Cast<object>());
        Assert.NotEmpty(EnglishFrequencies.Trigrams.Keys.Cast<object>());
        Assert.NotEmpty(EnglishFrequencies.CommonWords.Keys.Cast<object>());
    }

    [Fact]
    public void LinearFeedbackShiftRegisterGivesTheBitStream()
    {
        var numeric = new LinearFeedbackShiftRegister(4, 0x6, 0x3);
        // Register width 4, start value 0x6, feedback mask 0x3.
        Assert.Equal(new long[] { 0, 1, 1, 0, 0, 1 }, Enumerable.Range(0, 6).Select(i => numeric.GetNextBit()));

        // Start value and mask given as binary digit strings; the expected stream matches the
        // numeric one for four bits and differs at the fifth.
        var text = new LinearFeedbackShiftRegister("0110", 2, "0011", 2);
        Assert.Equal(new long[] { 0, 1, 1, 0, 1 }, Enumerable.Range(0, 5).Select(i => text.GetNextBit()));

        var wide = new LinearFeedbackShiftRegister(40, 1, 1);
        wide.GetNextBit();
        // 1L << 39 lies beyond 32 bits, so a 40-bit register needs a 64-bit value; one step from 1
        // with mask 1 leaves only the top bit set.
        Assert.Equal(1L << 39, wide.RegisterValue);
    }

    [Fact]
    public void LinearFeedbackShiftRegisterRejectsOnlyAMaskWiderThanTheRegister()
    {
        Assert.Equal(0xB8, new LinearFeedbackShiftRegister(8, 1, 0xB8).FeedbackMask);
        // 0x1B8 needs nine bits, one more than the register holds.
        Assert.Throws<ApplicationException>(() => new LinearFeedbackShiftRegister(8, 1, 0x1B8));
    }
}
