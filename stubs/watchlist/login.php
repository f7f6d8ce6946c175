<?php
// Replaces the watchlist server's login.php for local runs: answers 1 and keeps the user in the
// session when pw is the SHA-256 hex of that user's password in users.txt, else 0.
session_start();
// A new session id on every call, so that Set-Cookie always comes back.
session_regenerate_id(true);
foreach (file(__DIR__ . '/users.txt', FILE_IGNORE_NEW_LINES | FILE_SKIP_EMPTY_LINES) as $line) {
    if ($line === ($_POST['user'] ?? '') . ';' . ($_POST['pw'] ?? '')) {
        $_SESSION['user'] = $_POST['user'];
        exit('1');
    }
}
unset($_SESSION['user']);
echo '0';
