/*
 * Turns integer status codes from two separate families, file-level and image-data, into
 * exceptions with localized messages. Each class casts the integer to its own enum and returns
 * quietly on zero. Otherwise it throws an instance of itself that carries the matched enum value.
 * The message is a resource prefix followed by a per-code resource text. Resource keys are built
 * by string concatenation, so each thrown key needs a matching entry under the class's own prefix.
 */
using System;
using DrabeTix.Extraction.Result.Properties;

namespace DrabeTix.Extraction.Result;

/// <summary>
/// Exception for file-level failures. ErrorCode keeps the enum value for callers that need to
/// branch on the failure.
/// </summary>
internal class ImageFileException : ApplicationException
{
    /// <summary>
    /// The numeric values are part of the contract. ThrowException casts raw integers straight to
    /// this enum, so renumbering members changes which message a given code produces.
    /// </summary>
    public enum ImgFileError
    {
        ImgFile_OK = 0,
        ImgFile_E_Alloc = 1,
        ImgFile_E_Implement = 2,
        ImgFile_E_Register = 3,
        ImgFile_E_Illegal = 4,
        ImgFile_E_Open = 5,
        ImgFile_E_Format = 6,
        ImgFile_E_Read = 7,
        ImgFile_E_Write = 8,
        ImgFile_E_Mode = 9,
        ImgFile_E_Buffer = 10,
        ImgFile_E_DoubleBuffer = 11,
        ImgFile_E_KeySize = 12,
        ImgFile_E_AlreadyOpen = 13,
        ImgFile_E_TagType = 14,
        ImgFile_E_TagValue = 15,
        ImgFile_E_ImgData = 16,
        ImgFile_E_NoHandle = 17,
        ImgFile_E_NoImageData = 18,
        ImgFile_E_Unknown = 19
    }

    private readonly ImgFileError InternalErrorCode;

    /// <summary>
    /// Prefix is one static value shared by all instances. If it is null, concatenation treats it
    /// as empty and the message is just ErrorText.
    /// </summary>
    public ImageFileException(ImgFileError ErrorCode, string ErrorText) : base(Prefix + ErrorText)
    {
        InternalErrorCode = ErrorCode;
    }

    public ImgFileError ErrorCode => InternalErrorCode;

    /// <summary>
    /// Zero returns normally, so callers can pass every status through here and continue only on
    /// success. For example, 6 becomes ImgFile_E_Format and throws with the Format text, while 42
    /// or -1 match no case.
    /// </summary>
    public static void ThrowException(int ErrorCode)
    {
        var Code = (ImgFileError)ErrorCode;
        switch (Code)
        {
            case ImgFileError.ImgFile_OK:
                return;
            case ImgFileError.ImgFile_E_Alloc:
                throw new ImageFileException(Code, GetString("Alloc"));
            case ImgFileError.ImgFile_E_Implement:
                throw new ImageFileException(Code, GetString("Implement"));
            case ImgFileError.ImgFile_E_Register:
                throw new ImageFileException(Code, GetString("Register"));
            case ImgFileError.ImgFile_E_Illegal:
                throw new ImageFileException(Code, GetString("Illegal"));
            case ImgFileError.ImgFile_E_Open:
                throw new ImageFileException(Code, GetString("Open"));
            case ImgFileError.ImgFile_E_Format:
                throw new ImageFileException(Code, GetString("Format"));
            case ImgFileError.ImgFile_E_Read:
                throw new ImageFileException(Code, GetString("Read"));
            case ImgFileError.ImgFile_E_Write:
                throw new ImageFileException(Code, GetString("Write"));
            case ImgFileError.ImgFile_E_Mode:
                throw new ImageFileException(Code, GetString("Mode"));
            case ImgFileError.ImgFile_E_Buffer:
                throw new ImageFileException(Code, GetString("Buffer"));
            case ImgFileError.ImgFile_E_DoubleBuffer:
                throw new ImageFileException(Code, GetString("DoubleBuffer"));
            case ImgFileError.ImgFile_E_KeySize:
                throw new ImageFileException(Code, GetString("KeySize"));
            case ImgFileError.ImgFile_E_AlreadyOpen:
                throw new ImageFileException(Code, GetString("AlreadyOpen"));
            case ImgFileError.ImgFile_E_TagType:
                throw new ImageFileException(Code, GetString("TagType"));
            case ImgFileError.ImgFile_E_TagValue:
                throw new ImageFileException(Code, GetString("TagValue"));
            case ImgFileError.ImgFile_E_NoHandle:
                throw new ImageFileException(Code, GetString("NoHandle"));
            case ImgFileError.ImgFile_E_NoImageData:
                throw new ImageFileException(Code, GetString("NoImageData"));
            case ImgFileError.ImgFile_E_ImgData:
                throw new ImageFileException(Code, GetString("ImgData"));
            // Reached by integers outside the enum and also by 19 itself, which has no case of its
            // own. Either way ErrorCode reports ImgFile_E_Unknown, never the raw integer.
            default:
                throw new ImageFileException(ImgFileError.ImgFile_E_Unknown, GetString("Unknown"));
        }
    }

    /// <summary>
    /// Looks the key up in the current UI culture, not in Resources.Culture. A missing entry yields
    /// null.
    /// </summary>
    private static string GetString(string resource)
    {
        return Resources.ResourceManager.GetString("ImageFileException_" + resource) ?? null!;
    }

    /// <summary>
    /// Set once when the type initializes, so a later change of UI culture leaves the prefix as it
    /// was, while per-code texts are read at each throw.
    /// </summary>
    private static string Prefix = GetString("Prefix") ?? null!;
}

/// <summary>
/// Same pattern as ImageFileException, but for image-data codes, with its own enum, key prefix and
/// stored prefix.
/// </summary>
internal class ImageException : ApplicationException
{
    public enum ImgDataError
    {
        ImgData_OK = 0,
        ImgData_E_Alloc = 1,
        ImgData_E_Implement = 2,
        ImgData_E_Register = 3,
        ImgData_E_Illegal = 4,
        ImgData_E_Section = 5,
        ImgData_E_NoPalette = 6,
        ImgData_E_Range = 7,
        ImgData_E_Decompression = 8,
        ImgData_E_Compression = 9,
        ImgData_E_NotInitialized = 10,
        ImgData_E_NoHandle = 11,
        ImgData_E_Unknown = 12
    }

    private readonly ImgDataError InternalErrorCode;

    public ImageException(ImgDataError ErrorCode, string ErrorText) : base(Prefix + ErrorText)
    {
        InternalErrorCode = ErrorCode;
    }

    public ImgDataError ErrorCode => InternalErrorCode;

    /// <summary>
    /// Zero returns, and 8 throws ImgData_E_Decompression with the Decompression text. Any integer
    /// above 12 or below 0 falls to the default and is reported as ImgData_E_Unknown.
    /// </summary>
    public static void ThrowException(int ErrorCode)
    {
        var Code = (ImgDataError)ErrorCode;
        switch (Code)
        {
            case ImgDataError.ImgData_OK:
                return;
            case ImgDataError.ImgData_E_Alloc:
                throw new ImageException(Code, GetString("Alloc"));
            case ImgDataError.ImgData_E_Implement:
                throw new ImageException(Code, GetString("Implement"));
            case ImgDataError.ImgData_E_Register:
                throw new ImageException(Code, GetString("Register"));
            case ImgDataError.ImgData_E_Illegal:
                throw new ImageException(Code, GetString("Illegal"));
            case ImgDataError.ImgData_E_Section:
                throw new ImageException(Code, GetString("Section"));
            case ImgDataError.ImgData_E_NoPalette:
                throw new ImageException(Code, GetString("NoPalette"));
            case ImgDataError.ImgData_E_Range:
                throw new ImageException(Code, GetString("Range"));
            case ImgDataError.ImgData_E_Decompression:
                throw new ImageException(Code, GetString("Decompression"));
            case ImgDataError.ImgData_E_Compression:
                throw new ImageException(Code, GetString("Compression"));
            case ImgDataError.ImgData_E_NotInitialized:
                throw new ImageException(Code, GetString("NotInitialized"));
            case ImgDataError.ImgData_E_NoHandle:
                throw new ImageException(Code, GetString("NoHandle"));
            // Here 12 has an explicit case, although it yields the same exception as the default
            // branch.
            case ImgDataError.ImgData_E_Unknown:
                throw new ImageException(Code, GetString("Unknown"));
            default:
                throw new ImageException(ImgDataError.ImgData_E_Unknown, GetString("Unknown"));
        }
    }

    /// <summary>
    /// The "ImageException_" prefix keeps keys such as Alloc or NoHandle apart from the file-code
    /// entries.
    /// </summary>
    private static string GetString(string resource)
    {
        return Resources.ResourceManager.GetString("ImageException_" + resource) ?? null!;
    }

    private static string Prefix = GetString("Prefix") ?? null!;
}
