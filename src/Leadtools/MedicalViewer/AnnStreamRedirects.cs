using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Leadtools.MedicalViewer
{
   /// <summary>
   /// Redirects the engine's annotation file reads and writes to a managed stream.
   /// </summary>
   internal unsafe class AnnStreamRedirects
   {
      internal Stream _stream;

      /// <summary>
      /// Every open reads or writes the one stream from its start, whatever the file name; the
      /// returned handle is the redirect record the engine passed.
      /// </summary>
      internal L_HFILE__* Open(char* pFile, int nMode, int nShare, void* pUserData)
      {
         _stream.Seek(0, SeekOrigin.Begin);
         return (L_HFILE__*)pUserData;
      }

      internal uint Read(L_HFILE__* nFd, byte* pBuf, uint uCount, void* pUserData)
      {
         byte[] buffer = new byte[uCount];
         int read = _stream.Read(buffer, 0, (int)uCount);
         Marshal.Copy(buffer, 0, (IntPtr)pBuf, read);
         return (uint)read;
      }

      internal uint Write(L_HFILE__* nFd, byte* pBuf, uint uCount, void* pUserData)
      {
         byte[] buffer = new byte[uCount];
         Marshal.Copy((IntPtr)pBuf, buffer, 0, (int)uCount);
         _stream.Write(buffer, 0, (int)uCount);
         return uCount;
      }

      // The native origins (set, current, end) are numbered as SeekOrigin.
      internal long Seek(L_HFILE__* nFd, long nPos, int nOrigin, void* pUserData)
      {
         return _stream.Seek(nPos, (SeekOrigin)nOrigin);
      }
   }
}
