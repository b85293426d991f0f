/*
 * Test helpers that request the same clip from AudioMgr repeatedly, or start one stream for a tag.
 */
using UnityEngine;

public static class AudioTester {
    public static void TestAudioClip( TagEnum tag, int level, AudioClipAction action, int number )
    {
        for( int i = 0; i < number; ++i )
        {
            AudioMgr.Play( tag, level, action, null );
        }
    }

    public static void TestAudioStream( TagEnum tag )
    {
        AudioMgr.Stream( tag );
    }
}
