-- The two tables DBClass reads and writes.
CREATE TABLE IF NOT EXISTS players (
	sysref INT AUTO_INCREMENT PRIMARY KEY,
	player_name VARCHAR(25) NOT NULL,
	player_score INT NOT NULL
);

CREATE TABLE IF NOT EXISTS saved_game (
	sysref INT AUTO_INCREMENT PRIMARY KEY,
	player_name VARCHAR(25) NOT NULL,
	player_score INT NOT NULL,
	player_health INT NOT NULL,
	player_life INT NOT NULL,
	current_level INT NOT NULL,
	enemies_killed INT NOT NULL,
	spawned_count INT NOT NULL,
	posx INT NOT NULL,
	posy INT NOT NULL,
	posz INT NOT NULL,
	rotx INT NOT NULL,
	roty INT NOT NULL,
	rotz INT NOT NULL
);
