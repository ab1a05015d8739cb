using System.Linq;
using ObmeRix;
using ObmeRix.Audio;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The stage's music player (AudioBGMPlayer) as the stage drives it.
    public class MusicTests : WorldTest
    {
        // The stage music fades in; the battle's start fades it out and fades the battle music in; the battle's end
        // (no result music) fades the music out and stops it.
        [Fact]
        public void StageMusicFadesInChangesForTheBattleAndFadesOutAtItsEnd()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_01);
            // Read after 20 steps, while the stage music is still fading in.
            Step(20);
            AudioSource music = Object.FindObjectOfType<AudioBGMPlayer>().Source;
            float fading = music.volume;
            Step(60);
            Assert.Equal("bgm_stage_01", music.clip.name);
            Assert.True(music.isPlaying);
            float full = music.volume;
            Assert.True(full > fading);

            // At the port, Interact starts the battle.
            Player.position = GameApp.port.position;
            Step(2);
            Interact();
            Step(60);
            Assert.True(GameApp.data.progress.IsBattleStart);
            Assert.Equal("bgm_stage_01", music.clip.name);
            // Still the stage clip, but fading out: above 0 and below 90 % of full volume.
            Assert.InRange(music.volume, 0.01f, full * 0.9f);
            Step(90);
            Assert.Equal("bgm_battle_01", music.clip.name);
            float fadingIn = music.volume;
            Step(60);
            Assert.True(music.volume > fadingIn);

            // Monsters spawned after the first kills are killed after 120 more steps, so the
            // battle can end.
            foreach (MonsterCharacter monster in Object.FindObjectsOfType<MonsterCharacter>().Where(m => !m.IsDied))
            {
                monster.MyVital.Suicide(Player);
            }
            Step(120);
            foreach (MonsterCharacter monster in Object.FindObjectsOfType<MonsterCharacter>().Where(m => !m.IsDied))
            {
                monster.MyVital.Suicide(Player);
            }
            Step(10);
            Assert.True(GameApp.data.progress.IsBattleEnd);
            Step(200);
            // After the fade-out the volume is 0 and the source has stopped.
            Assert.Equal(0f, music.volume);
            Assert.False(music.isPlaying);
        }
    }
}
